/*
 * Moves the boss sideways at speedX units per second while spinning it at 200 degrees per second,
 * and Start resets its life to 10.
 */
using UnityEngine;

[System.Serializable]
public class BossController : MonoBehaviour {
	
	public  int speedX;
	public  int speedY;
	public  int bossLife;
	
	public virtual void Start ()
	{
		bossLife = 10;
		speedX = 10;
	}
	
	// Update is called once per frame
	public virtual void Update ()
	{
		transform.Translate(Vector3.right * speedX*Time.deltaTime);
		transform.Rotate(Vector3.back * 200 * Time.deltaTime);
	}
	
	public virtual void Main ()
	{
	}
	
}
