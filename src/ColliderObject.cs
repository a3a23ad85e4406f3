using UnityEngine;


public class ColliderObject : MonoBehaviour
{
	/// <summary>
	/// Public so the Inspector can edit them; the trigger handlers do not read them.
	/// </summary>
	public int ID;
	public string Key;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

    /// <summary>
    /// Unity calls these only if one collider is a trigger and at least one of the objects has a
    /// Rigidbody.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        Debug.Log("OnTriggerEnter:Other:" + other.name);
       
    }
    void OnTriggerStay(Collider other)
    {


    }
    void OnTriggerExit(Collider other)
    {
        Debug.Log("OnTriggerExit:Other:" + other.name);
    }
}
