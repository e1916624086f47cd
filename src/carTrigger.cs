using UnityEngine;
using System.Collections;
using CnControls;

public class carTrigger : Photon.PunBehaviour
{
	public Transform robot;
	public bool sc;
	public CharacterController chCtrl;
	bool wolny = true;
	Transform kierowca;

	/// <summary>
	/// Buffered to every client: the vehicle is free or taken, and the character with that view id
	/// rides in it (parented to it) or leaves it.
	/// </summary>
	[PunRPC]
	void allowIn(bool wolny, int idOfCharacter)
	{
		this.wolny = wolny;
		kierowca = PhotonView.Find(idOfCharacter).transform;
		kierowca.SetParent(wolny ? null : transform);
	}
	// The local player's character walking into a free vehicle is offered the IN button, and this
	// vehicle becomes the one it would enter.
	void OnTriggerEnter(Collider other)
	{
		mainCharacterCtrlMulti postac = other.GetComponent<mainCharacterCtrlMulti>();
		if (postac != null && postac.photonView.isMine && wolny)
		{
			postac.carIn.SetActive(true);
			postac.canvas.GetComponent<carSetup>().pvOfCar = photonView;
		}
	}
	void OnTriggerExit(Collider other)
	{
		mainCharacterCtrlMulti postac = other.GetComponent<mainCharacterCtrlMulti>();
		if (postac != null && postac.photonView.isMine)
		{
			postac.carIn.SetActive(false);
		}
	}
	// While occupied, the robot walks by the joystick and carries its driver.
	IEnumerator robotCtrl()
	{
		Vector3 miejsce = kierowca.localPosition;
		while (!wolny)
		{
			chCtrl.SimpleMove(transform.TransformDirection(CnInputManager.GetAxis("Horizontal"), 0, CnInputManager.GetAxis("Vertical")) * 3f);
			kierowca.localPosition = miejsce;
			yield return null;
		}
	}
	// While occupied, the tank keeps its driver at the seat that carSetup gave him.
	IEnumerator tankCtrl()
	{
		Vector3 miejsce = kierowca.localPosition;
		while (!wolny)
		{
			kierowca.localPosition = miejsce;
			kierowca.localRotation = Quaternion.identity;
			yield return null;
		}
	}
}
