// Stand-ins for the store assets the project uses: the CnControls on-screen joystick and touchpad
// (CnInputManager and its touchpad camera example scripts) and the vehicle package's camera and
// control. Not the assets themselves: plain versions of the members called here.
using System.Collections.Generic;
using UnityEngine;

namespace CnControls
{
    public static class CnInputManager
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0;
        /// <summary>The host: what the joystick ("Horizontal", "Vertical") or the touchpad ("Mouse X") gives.</summary>
        public static void SetAxis(string name, float value) => axes[name] = value;
    }
}

namespace Examples.Scenes.TouchpadCamera
{
    /// <summary>The touchpad's horizontal axis turns obrotPostaci around the up axis.</summary>
    public class RotateCamera : MonoBehaviour
    {
        public Transform obrotPostaci;
        public float speed = 90;
        void Update() =>
            obrotPostaci.RotateAround(obrotPostaci.position, Vector3.up, CnControls.CnInputManager.GetAxis("Mouse X") * speed * Time.deltaTime);
    }

    public class RotationConstraint : MonoBehaviour { }
}

/// <summary>Follows its target and hands the pedal amounts to the target's VehicleControl.</summary>
public class VehicleCamera : MonoBehaviour
{
    public Transform target;
    void LateUpdate()
    {
        transform.position = target.position - target.forward * 7 + Vector3.up * 3;
        transform.LookAt(target);
    }
    public void CarAccelForward(float amount) => target.GetComponent<VehicleControl>().forward = amount;
    public void CarAccelBack(float amount) => target.GetComponent<VehicleControl>().back = amount;
    public void CarSteer(float amount) => target.GetComponent<VehicleControl>().steer = amount;
}

/// <summary>Drives its vehicle forward or back by the pedal amounts (back is given as a negative
/// amount) and turns it by the steer while it moves.</summary>
public class VehicleControl : MonoBehaviour
{
    public float forward, back, steer, speed = 10, turn = 45;
    void Update()
    {
        float drive = forward + back;
        transform.position = transform.position + transform.forward * drive * speed * Time.deltaTime;
        transform.RotateAround(transform.position, Vector3.up, steer * drive * turn * Time.deltaTime);
    }
}
