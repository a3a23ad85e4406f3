/*
 * Pairs a floating HUD text object with its creation time.
 */
using UnityEngine;
public class TipObject {
    public float time =0f;
    public GameObject go;
}
