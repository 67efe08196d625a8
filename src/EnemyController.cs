/*
 * Moves an enemy on a random course that changes every second and keeps it turned toward the
 * player. It fires bullets at a fixed interval, but only while the player is not dead and is
 * enabled.
 */
using System;
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EnemyController : MonoBehaviour {
	
	private  int speedX;
	private  int speedY;
	public  GameObject explosion;
	private  int counter;
	public  Rigidbody enemyBullet;
	public  int enemyBulletInterval;
	private  Quaternion playerRotation;
	public  Transform target;
	
	public virtual IEnumerator Start ()
	{
	// RandPos runs on its own. The shooting loop starts after a one-second delay, and because it
	// never ends, Start keeps running with it.
	StartCoroutine(RandPos());
	yield return new WaitForSeconds(1);
        yield return StartCoroutine(EnemyBulletShoot());
	}
	
	// Update is called once per frame
	public virtual void Update ()
	{
		transform.Translate(Vector3.up * speedY*Time.deltaTime);
		transform.Translate(Vector3.right * speedX*Time.deltaTime);
		
		target = GameObject.FindGameObjectWithTag("Player").transform;
		// Uses (0, 0, 5) as the world-up hint while turning the enemy toward the player.
		transform.LookAt(target, new Vector3(0, 0, 5));
	}
	
	public virtual void  OnTriggerEnter (Collider enemyHitObject)
	{
	}
	
	public virtual IEnumerator RandPos ()
	{
		while (true)
		{
			// Range with int arguments excludes the maximum, so each speed is a whole number from
			// -10 to 9.
			speedX = UnityEngine.Random.Range(-10, 10);
			speedY = UnityEngine.Random.Range(-10, 10);
			yield return new WaitForSeconds(1);
		}
	}
	
	public virtual IEnumerator CountDown ()
	{
		int c = 3;
		while ((c >= 0))
		{
			// counter takes the values 3, 2, 1 and 0, one value per second.
			counter = c;
			yield return new WaitForSeconds(1);
			c--;
		}
	}
	
	public virtual IEnumerator EnemyBulletShoot ()
	{
		while (true)
		{
			PlayerController ccontroller = (PlayerController) GameObject.FindGameObjectWithTag("Player").GetComponent(typeof (PlayerController));
			if (ccontroller.dead == false && ccontroller.enablePlayer == true)
			{
				Instantiate(enemyBullet, transform.position, transform.rotation);
			}
			// The wait between shots is enemyBulletInterval seconds, and it applies even when no
			// bullet was fired.
			yield return new WaitForSeconds(enemyBulletInterval);
		}
	}
	
	public virtual void Main ()
	{
	}
	
}
