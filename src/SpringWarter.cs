/*
 * Refills health in a trigger zone: while a collider tagged HealthTag stays inside, its
 * LivingObject's HP is raised to TotalHP whenever it is below it.
 */
using UnityEngine;

public class SpringWarter : MonoBehaviour
{
    public string HealthTag;
    private bool startHealth;
    public int HealthHp = 200;
    private float hpSpeedTime = 1;
	void Start () {
	
	}
	
	void OnTriggerStay(Collider other) {
        if(other.tag == this.HealthTag)
        {
          if(other.GetComponent<LivingObject>().HP < other.GetComponent<LivingObject>().TotalHP )
          {
              other.GetComponent<LivingObject>().HP = other.GetComponent<LivingObject>().TotalHP;
          }
        }
    }
}
