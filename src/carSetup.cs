/*
 * Moves the local player into and out of a networked vehicle and swaps the on-screen controls to
 * match. getInToCar takes ownership if needed and calls gettingIn, which flips inCar on each call
 * and branches on the tag of the vehicle's carTrigger: "car", "robot", "tank" or "airplane".
 * Entering disables parts of the character's UI, gives a camera child component the vehicle as
 * target and wires touch buttons; leaving reverses this. ct, vc, sf and airplaneCtrlScript are
 * stored on entry and read again on exit, so each exit relies on the entry before it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class carSetup : Photon.PunBehaviour
{
	public mainCharacterCtrlMulti mchcm;
	[HideInInspector]public PhotonView pvOfCar;
	public Transform[]accel;
	public Transform[] airplaneCtrl;
	int idOfCharacter;
	/// <summary>
	/// settingCarCtrl fills one slot per accel entry and setupEvents writes to slots 0 to 3, so
	/// accel is expected to hold four buttons; settingAirCtrl reuses slots 0 to 2.
	/// </summary>
	public EventTrigger[] eventTriggers = new EventTrigger[4];
	VehicleCamera vc;
	smoothFollow2 sf;
	carTrigger ct;
	VehicleControl vCtrl;
	airplaneCtrl airplaneCtrlScript;
	/// <summary>
	/// False while on foot; gettingIn reads it to choose between entering and leaving.
	/// </summary>
	bool inCar;
	public void getInToCar()
	{
		if (pvOfCar.owner == PhotonNetwork.player)
		{
			gettingIn();
		}
		else
		{
			// When another player owns the vehicle's PhotonView, ownership is requested for the
			// local player before entering.
			pvOfCar.TransferOwnership(PhotonNetwork.player);
			gettingIn();
		}
	}
	void gettingIn()
    {
		if (!inCar)
		{
			idOfCharacter = mchcm.photonView.viewID;
			// Buffered to all clients, so later joiners get it too; the flag is false on entry and
			// true on exit, sent with the character's view ID.
			pvOfCar.RPC("allowIn", PhotonTargets.AllBuffered, false, idOfCharacter);
			ct = pvOfCar.GetComponent<carTrigger>();
			mchcm.carIn.transform.GetChild(0).GetComponent<Text>().text = "OUT";
			mchcm.cam.transform.parent.GetComponent<Examples.Scenes.TouchpadCamera.RotationConstraint>().enabled = false;
			
            // The tag is read from the carTrigger's GameObject; a tag matching none of the four
            // still sends the RPC, sets "OUT" and flips inCar, but wires no controls.
            if (ct.tag == "car")
            {
                mchcm.cam.transform.parent.GetComponent<Examples.Scenes.TouchpadCamera.RotateCamera>().enabled = false;
                mchcm.UIGry.SetActive(false);
                mchcm.carCtrl.SetActive(true);
                vc = mchcm.cam.transform.GetChild(0).GetComponent<VehicleCamera>();
                vc.target = pvOfCar.transform;
                vc.enabled = true;
                vCtrl = pvOfCar.transform.GetComponent<VehicleControl>();
                settingCarCtrl();
            }
            else if (ct.tag == "robot")
            {
                foreach (GameObject t in mchcm.robotObjsToDisable)
                {
                    t.SetActive(false);
                }
                mchcm.strzelanieZrobota.SetActive(true);
                mchcm.strzelanieZrobota.transform.GetComponent<strzelanieZrobota_multi>().robot = ct.robot;
                // chCtrl is enabled here only when sc is set, yet leaving disables it in every
                // case.
                if (ct.sc)
                {
                    ct.chCtrl.enabled = true;
                }
                // Started by name on ct, so the coroutine runs on the vehicle's carTrigger.
                ct.StartCoroutine("robotCtrl");
                // obrotPostaci now points at the vehicle; leaving points it back at the character.
                mchcm.cam.transform.parent.GetComponent<Examples.Scenes.TouchpadCamera.RotateCamera>().obrotPostaci = pvOfCar.transform;

                sf = mchcm.cam.transform.GetChild(0).GetComponent<smoothFollow2>();
                sf.target = pvOfCar.transform.GetChild(0).transform;
                sf.enabled = true;
            }
            else if (ct.tag == "tank")
            {
                foreach (GameObject t in mchcm.robotObjsToDisable)
                {
                    if (t != null)
                    {
                        t.SetActive(false);
                    }
                }

                // The character is snapped to a fixed local pose relative to its current parent.
                mchcm.transform.localPosition = new Vector3(-0.72f, 1.1f, -1.89f);
                mchcm.transform.localRotation = Quaternion.identity;
                mchcm.cam.transform.parent.GetComponent<Examples.Scenes.TouchpadCamera.RotateCamera>().enabled = false;
                mchcm.carCtrl.SetActive(true);
                mchcm.strzelanieZczolgu.SetActive(true);
                mchcm.strzelanieZczolgu.transform.GetComponent<strzelanieZrobota_multi>().robot = ct.robot;
                mchcm.joystick.SetActive(false);
                mchcm.touchpad.SetActive(false);
                vc = mchcm.cam.transform.GetChild(0).GetComponent<VehicleCamera>();
                vc.target = pvOfCar.transform;
                vc.enabled = true;
                vCtrl = pvOfCar.transform.GetComponent<VehicleControl>();
                settingCarCtrl();
                ct.StartCoroutine("tankCtrl");
            }
            else if (ct.tag == "airplane")
            {
                foreach (GameObject t in mchcm.robotObjsToDisable)
                {
                    if (t != null)
                    {
                        t.SetActive(false);
                    }
                }
                // Enabling airplaneCtrl starts its Update, which then answers the buttons wired in
                // settingAirCtrl.
                ct.transform.GetComponent<airplaneCtrl>().enabled = true;
                sf = mchcm.cam.transform.GetChild(0).GetComponent<smoothFollow2>();
                sf.target = pvOfCar.transform.GetChild(0).transform;
                sf.enabled = true;
                mchcm.joystick.SetActive(false);
                mchcm.touchpad.SetActive(false);
                airplaneCtrlScript = ct.transform.GetComponent<airplaneCtrl>();
                // With f16 set, both shooting scripts under child 4 of airplaneCtrls get ct.robot
                // and the character's child 3 is hidden; otherwise child 4 is hidden, the script
                // under child 3 gets it, and the character's child 3 is shown.
                if(airplaneCtrlScript.f16)
                {
                    mchcm.airplaneCtrls.transform.GetChild(4).GetChild(0).transform.GetComponent<strzelanieZrobota_multi>().robot = ct.robot;
                    mchcm.airplaneCtrls.transform.GetChild(4).GetChild(1).transform.GetComponent<strzelanieZrobota_multi>().robot = ct.robot;
                    mchcm.airplaneCtrls.transform.GetChild(4).gameObject.SetActive(true);
                    mchcm.transform.GetChild(3).gameObject.SetActive(false);
                    mchcm.airplaneCtrls.SetActive(true);
                }
                else
                {
                    mchcm.airplaneCtrls.transform.GetChild(4).gameObject.SetActive(false);
                    mchcm.airplaneCtrls.transform.GetChild(3).transform.GetComponent<strzelanieZrobota_multi>().robot = ct.robot;
                    mchcm.transform.GetChild(3).gameObject.SetActive(true);
                    mchcm.airplaneCtrls.SetActive(true);
                }
                settingAirCtrl();
            }
        }
        else
        {
			idOfCharacter = mchcm.photonView.viewID;
			pvOfCar.RPC("allowIn", PhotonTargets.AllBuffered, true, idOfCharacter);
			mchcm.carCtrl.SetActive(false);
			mchcm.UIGry.SetActive(true);
			// Restores the camera child's on-foot local pose.
			mchcm.cam.transform.GetChild(0).localPosition = new Vector3(0, 0.38F, -1.16F);
			mchcm.cam.transform.GetChild(0).localRotation = Quaternion.identity;
			mchcm.cam.transform.parent.GetComponent<Examples.Scenes.TouchpadCamera.RotationConstraint>().enabled = true;
			mchcm.cam.transform.parent.GetComponent<Examples.Scenes.TouchpadCamera.RotateCamera>().enabled = true;
            if (ct.tag == "car")
            {
                vc.enabled = false;

            }
            else if (ct.tag == "robot")
            {
                foreach (GameObject t in mchcm.robotObjsToDisable)
                {
                    t.SetActive(true);
                }
                // celownik is recentred after robot and tank rides.
                mchcm.celownik.localPosition = Vector3.zero;
                mchcm.strzelanieZrobota.SetActive(false);
                ct.chCtrl.enabled = false;
                mchcm.cam.transform.parent.GetComponent<Examples.Scenes.TouchpadCamera.RotateCamera>().obrotPostaci = mchcm.transform;
                sf.enabled = false;
            }
            else if (ct.tag == "tank")
            {
                foreach (GameObject t in mchcm.robotObjsToDisable)
                {
                    if (t != null)
                    {
                        t.SetActive(true);
                    }
                }

                vc.enabled = false;
                mchcm.celownik.localPosition = Vector3.zero;
                mchcm.strzelanieZczolgu.SetActive(false);
                mchcm.cam.transform.parent.GetComponent<Examples.Scenes.TouchpadCamera.RotateCamera>().obrotPostaci = mchcm.transform;
                mchcm.joystick.SetActive(true);
                mchcm.touchpad.SetActive(true);
            }
            else if (ct.tag == "airplane")
            {
                foreach (GameObject t in mchcm.robotObjsToDisable)
                {
                    t.SetActive(true);
                }
                sf.enabled = false;
                mchcm.cam.transform.parent.GetComponent<Examples.Scenes.TouchpadCamera.RotateCamera>().obrotPostaci = mchcm.transform;
                mchcm.joystick.SetActive(true);
                mchcm.touchpad.SetActive(true);
                mchcm.airplaneCtrls.SetActive(false);
                // The airplane script stays enabled after leaving and keeps running Update until
                // this coroutine sees a collision and disables it.
                ct.transform.GetComponent<airplaneCtrl>().StartCoroutine("disableWhenHitGround");
            }
			mchcm.carIn.transform.GetChild(0).GetComponent<Text>().text = "IN";
		}
		// Flipped after either branch, so the next call takes the other path.
		inCar = !inCar;
	}
    void settingCarCtrl()
    {
        for(int i=0;i<accel.Length;i++)
        {
            eventTriggers[i] = accel[i].GetComponent<EventTrigger>();
            // Clearing first stops entries from earlier rides piling up, which would call the same
            // input method once per stored entry.
            eventTriggers[i].triggers.Clear();
        }
        // Pointer enter sends the value and pointer exit sends 0, so input lasts while the pointer
        // rests on a button: slot 0 sends 1 to CarAccelForward, slot 1 sends -1 to CarAccelBack,
        // and slots 2 and 3 steer with 1 and -1.
        setupEvents(EventTriggerType.PointerEnter, 1, 0);
        setupEvents(EventTriggerType.PointerExit, 0, 0);
        setupEvents(EventTriggerType.PointerEnter, -1, 1);
        setupEvents(EventTriggerType.PointerExit, 0, 1);
        setupEvents(EventTriggerType.PointerEnter, 1, 2);
        setupEvents(EventTriggerType.PointerExit, 0, 2);
        setupEvents(EventTriggerType.PointerEnter, -1, 3);
        setupEvents(EventTriggerType.PointerExit, 0, 3);
    }
    void setupEvents(EventTriggerType ett, float value, int triggerChild)
    {
        EventTrigger.Entry entry = new EventTrigger.Entry()
        {
            eventID = ett
        };
        // The lambda captures value and triggerChild, so each entry keeps its own numbers, while
        // vc is read from the field when the event fires.
        entry.callback.AddListener((eventData) =>
        {
            switch (triggerChild)
            {
                case 0:
                    vc.CarAccelForward(value);
                    break;
                case 1:
                    vc.CarAccelBack(value);
                    break;
                case 2:
                    vc.CarSteer(value);
                    break;
                case 3:
                    vc.CarSteer(value);
                    break;
            }
        });
        eventTriggers[triggerChild].triggers.Add(entry);
    }
    void settingAirCtrl()
    {
        // Here airplaneCtrl is the Transform array field, not the airplaneCtrl class used with
        // GetComponent.
        for (int i = 0; i < airplaneCtrl.Length; i++)
        {
            eventTriggers[i] = airplaneCtrl[i].GetComponent<EventTrigger>();
            eventTriggers[i].triggers.Clear();
        }
        // Slot 0 sends 1 to airplaneAccerFd on enter and 0 on exit, switching airplaneCtrl.Update
        // between powered flight and glide; slots 1 and 2 steer with 1 and -1, and 0 on exit stops
        // the turn.
        setupEventsForAirplane(EventTriggerType.PointerEnter, 1, 0);
        setupEventsForAirplane(EventTriggerType.PointerExit, 0, 0);
        setupEventsForAirplane(EventTriggerType.PointerEnter, 1, 1);
        setupEventsForAirplane(EventTriggerType.PointerExit, 0, 1);
        setupEventsForAirplane(EventTriggerType.PointerEnter, -1, 2);
        setupEventsForAirplane(EventTriggerType.PointerExit, 0, 2);
    }
    void setupEventsForAirplane(EventTriggerType ett, float value, int triggerChild)
    {
        EventTrigger.Entry entry = new EventTrigger.Entry()
        {
            eventID = ett
        };
        entry.callback.AddListener((eventData) =>
        {
            switch (triggerChild)
            {
                case 0:
                    // airplaneCtrlScript is read when the event fires, so it must already be set
                    // by gettingIn.
                    airplaneCtrlScript.airplaneAccerFd(value);
                    break;
                case 1:
                    airplaneCtrlScript.airplaneSteer(value);
                    break;
                case 2:
                    airplaneCtrlScript.airplaneSteer(value);
                    break;
            }
        });
        eventTriggers[triggerChild].triggers.Add(entry);
    }
}
