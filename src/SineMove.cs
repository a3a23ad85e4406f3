/*
 * Sets the local position to strength × sin(10t), so the object swings between -strength and
 * +strength around its parent's origin, one full swing about every 0.63 seconds.
 */
using UnityEngine;

public class SineMove : MonoBehaviour
{
    public Vector3 strength = Vector3.zero;
    public int A = 10;
    /// <summary>
    /// 当前这个移动物体移动的正弦曲线时间
    /// </summary>
    float time;
    void Start()
    {
        time = 0;
    }
    void Update()
    {
        transform.localPosition = strength * Mathf.Sin(time += Time.deltaTime * 10);
    }
}
