/*
 * Flies a vehicle from two inputs set by UI callbacks. While accer is 1, the rigidbody is
 * kinematic and MovePosition pushes it forward, climbing below height 100. Otherwise physics takes
 * over with drag, and it glides down as speed bleeds off. Collisions are tracked so
 * disableWhenHitGround can switch the script off once it touches something.
 */
using UnityEngine;
using System.Collections;

public class airplaneCtrl : MonoBehaviour
{
	private float accer;
	private float steer;
	public Rigidbody rb;
	private float speed;
	private Collision c;
	public bool f16;
	public bool smiglo;

	public void airplaneAccerFd(float f)
	{
		accer = f;
		rb.constraints = RigidbodyConstraints.None;
		rb.constraints = RigidbodyConstraints.FreezeRotation;
	}
	public void airplaneSteer(float f)
	{
		steer = f;
	}
	// Update is called once per frame
	void Update()
	{
		if (accer == 1)
        {
			if (!rb.isKinematic)
			{
				rb.isKinematic = true;
				rb.drag = 0;
			}
			
			// Speed grows 10 units per second, and since the check comes before the add it can end
			// slightly above 50.
			if (speed< 50) speed += 10 * Time.deltaTime;
            if (transform.position.y < 100)
            {
				// Adding up/8 tilts the path up by about 7 degrees; at speed 50 and a 0.02 s frame
				// one step moves about 1 unit.
				rb.MovePosition(transform.position + ((transform.forward + transform.up / 8) * accer) * speed * Time.deltaTime);
			}
            else
            {
				rb.MovePosition(transform.position + ((transform.forward) * accer) * speed * Time.deltaTime);
			}
			transform.RotateAround(this.transform.position, Vector3.up, 25 * steer * Time.deltaTime);
		}
        else
        {
			if (rb.isKinematic)
			{
				rb.drag = 2;
				rb.isKinematic = false;
			}
            if (speed>0) {
				rb.MovePosition(transform.position + ((transform.forward+ -transform.up /8)) * speed * Time.deltaTime);
				speed -= 10 * Time.deltaTime;
			}
			transform.RotateAround(this.transform.position, Vector3.up, 25 * steer * Time.deltaTime);
		}
		// Zeroing z every frame keeps the plane level in roll whatever the turns or collisions
		// did.
		transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, 0);
	}
	private void OnCollisionEnter(Collision coll)
	{
		c = coll;
	}
	private void OnCollisionExit(Collision coll)
	{
		c = null;
	}
    public IEnumerator disableWhenHitGround()
    {
        // c is set on collision enter and cleared on exit, so this resumes only while the body is
        // in contact with something.
        yield return new WaitUntil(() => c != null);
		this.enabled = false;
	}
}
