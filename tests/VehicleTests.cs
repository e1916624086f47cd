/*
 * Checks how the player gets into, drives and leaves the car, robot, tank and two airplanes in the
 * scene that Room loads. A test walks the player with the joystick axes until a vehicle's trigger
 * shows carIn, clicks IN to board and clicks it again to leave. While aboard, the vehicle is the
 * player's parent and its own controls and camera are on. Vehicles are found by scene object name,
 * and positions are compared through ToString, so they match at its printed precision. The last
 * test drives airplaneCtrl directly to check its climb, cruise and speed rules.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static ShopTests;

public class VehicleTests
{
    static mainCharacterCtrlMulti Room()
    {
        PlayerPrefs.DeleteAll();
        // Unlike PlayerTests.Room, weaponSelected is not set here.
        return Scenes.Room("1", "ann", "0").GetComponent<mainCharacterCtrlMulti>();
    }

    static GameObject Vehicle(string name) => GameObject.Find(name);
    static string InLabel(mainCharacterCtrlMulti me) => me.carIn.transform.GetChild(0).GetComponent<Text>().text;

    // Walks by the joystick for that long, then stops.
    static void Walk(string axis, float value, float seconds) => Do($"axis {axis} {value}", $"wait {seconds}", $"axis {axis} 0");

    [Fact]
    public void WalkingIntoAFreeVehicleOffersIn()
    {
        var me = Room();
        // About 1.6 s forward reaches the car's trigger, and carSetup on the canvas then holds the
        // car's PhotonView. Walking back for the same time leaves the trigger and hides carIn.
        Walk("Vertical", 1, 1.6f);
        Assert.True(me.carIn.activeSelf);
        Assert.Same(Vehicle("car").GetComponent<PhotonView>(), me.canvas.GetComponent<carSetup>().pvOfCar);
        Walk("Vertical", -1, 1.6f);
        Assert.False(me.carIn.activeSelf);
        // After the allowIn RPC, bob is parented to the car, so the car is taken and carIn stays
        // hidden.
        Do("join bob", "rpc car allowIn false 2002");
        Assert.Same(Vehicle("car").transform, Vehicle("bob").transform.parent);
        Walk("Vertical", 1, 1.6f);
        Assert.False(me.carIn.activeSelf);
    }

    [Fact]
    public void TheCarTakesItsDriverAndDrivesByThePedals()
    {
        var me = Room();
        var car = Vehicle("car").transform;
        var vc = me.cam.transform.GetChild(0).GetComponent<VehicleCamera>();
        Walk("Vertical", 1, 1.6f);
        // Boarding makes the local player owner of the car's PhotonView, parents the player to it,
        // swaps UIGry for carCtrl and points VehicleCamera at the car.
        Do("click IN");
        Assert.Same(PhotonNetwork.player, car.GetComponent<PhotonView>().owner);
        Assert.Same(car, me.transform.parent);
        Assert.Equal("OUT", InLabel(me));
        Assert.False(me.UIGry.activeSelf);
        Assert.True(me.carCtrl.activeSelf);
        Assert.True(vc.enabled);
        Assert.Same(car, vc.target);
        // Forward for 1 s puts the car near z 20, and back for 0.5 s brings it to about 15.
        Do("press forward", "wait 1", "release forward");
        Assert.InRange(car.position.z, 19, 21);
        Do("press back", "wait 0.5", "release back");
        Assert.InRange(car.position.z, 14, 16);
        // Right with forward turns it 20 to 30 degrees. Releasing the pedal stops it fully, so its
        // position is the same a second later.
        Do("press right", "press forward", "wait 0.5", "release forward");
        Assert.InRange(car.eulerAngles.y, 20, 30);
        var stopped = car.position;
        Do("wait 1");
        Assert.Equal(stopped.ToString(), car.position.ToString());
        // Leaving restores UIGry, turns off the vehicle camera and puts it back at its resting
        // local offset.
        Do("click IN");
        Assert.Null(me.transform.parent);
        Assert.True(me.UIGry.activeSelf);
        Assert.False(vc.enabled);
        Assert.Equal(new Vector3(0, 0.38f, -1.16f).ToString(), vc.transform.localPosition.ToString());
        Assert.Equal("IN", InLabel(me));
    }

    [Fact]
    public void TheRobotWalksByTheJoystickWhileOccupied()
    {
        var me = Room();
        var robot = Vehicle("robot");
        var ct = robot.GetComponent<carTrigger>();
        // The robot is on the +x side. Boarding hides robotObjsToDisable, shows strzelanieZrobota
        // bound to this robot and turns on the robot's chCtrl and smoothFollow2.
        Walk("Horizontal", 1, 1.7f);
        Do("click IN");
        Assert.False(me.robotObjsToDisable[0].activeSelf);
        Assert.True(me.strzelanieZrobota.activeSelf);
        Assert.Same(ct.robot, me.strzelanieZrobota.GetComponent<strzelanieZrobota_multi>().robot);
        Assert.True(ct.chCtrl.enabled);
        Assert.True(me.cam.transform.GetChild(0).GetComponent<smoothFollow2>().enabled);
        // Mouse X at 1 for 0.5 s turns the robot about 46 degrees. The joystick then walks the
        // robot, which still carries the player.
        Do("axis Mouse X 1", "wait 0.5", "axis Mouse X 0");
        Assert.InRange(robot.transform.eulerAngles.y, 44, 48);
        Walk("Vertical", 1, 1);
        Assert.InRange(robot.transform.position.x, 12, 13);
        Assert.Same(robot.transform, me.transform.parent);
        // After leaving, chCtrl is off, so the same walk no longer moves the robot.
        Do("click IN");
        Assert.True(me.robotObjsToDisable[0].activeSelf);
        Assert.False(ct.chCtrl.enabled);
        var stopped = robot.transform.position;
        Walk("Vertical", 1, 1);
        Assert.Equal(stopped.ToString(), robot.transform.position.ToString());
    }

    [Fact]
    public void TheTankCarriesItsDriverAtTheSeat()
    {
        var me = Room();
        var tank = Vehicle("tank").transform;
        // The tank is on the -x side. Boarding shows strzelanieZczolgu bound to it and hides the
        // joystick, leaving the pedals to drive.
        Walk("Horizontal", -1, 1.7f);
        Do("click IN");
        Assert.True(me.strzelanieZczolgu.activeSelf);
        Assert.Same(tank.GetComponent<carTrigger>().robot, me.strzelanieZczolgu.GetComponent<strzelanieZrobota_multi>().robot);
        Assert.False(me.joystick.activeSelf);
        Do("press forward", "wait 1", "release forward");
        Assert.InRange(tank.position.z, 9, 11);
        // The player is held at a fixed seat offset in the tank's local space while it moves.
        Assert.Equal(new Vector3(-0.72f, 1.1f, -1.89f).ToString(), me.transform.localPosition.ToString());
        Do("click IN");
        Assert.True(me.joystick.activeSelf);
        Assert.False(me.strzelanieZczolgu.activeSelf);
        Assert.Null(me.transform.parent);
    }

    [Fact]
    public void AirplanesArmTheirGunsAndTakeThrustAndSteer()
    {
        var me = Room();
        var f16 = Vehicle("f16").GetComponent<airplaneCtrl>();
        // Walking back reaches the f16. Boarding turns on its airplaneCtrl and arms gun set child
        // 4 of airplaneCtrls, while the player's child 3 is hidden.
        Walk("Vertical", -1, 2);
        Do("click IN");
        var guns = me.airplaneCtrls.transform.GetChild(4);
        Assert.True(f16.enabled);
        Assert.True(guns.gameObject.activeSelf);
        Assert.Same(f16.GetComponent<carTrigger>().robot, guns.GetChild(1).GetComponent<strzelanieZrobota_multi>().robot);
        Assert.False(me.transform.GetChild(3).gameObject.activeSelf);
        // Thrust with steerLeft keeps the rigidbody kinematic and yaws the plane into the 330 to
        // 340 degree range.
        Do("press thrust", "press steerLeft", "wait 1");
        Assert.True(f16.rb.isKinematic);
        Assert.InRange(f16.transform.eulerAngles.y, 330, 340);
        Do("release thrust", "release steerLeft", "click IN", "wait 10");

        var other = Vehicle("airplane").GetComponent<airplaneCtrl>();
        // Moving the player onto the other airplane and waiting 0.1 s lets its trigger register.
        // This plane uses gun set child 3, not child 4, and leaves the player's child 3 visible.
        me.transform.position = other.transform.position;
        Do("wait 0.1", "click IN");
        Assert.False(me.airplaneCtrls.transform.GetChild(4).gameObject.activeSelf);
        Assert.Same(other.GetComponent<carTrigger>().robot, me.airplaneCtrls.transform.GetChild(3).GetComponent<strzelanieZrobota_multi>().robot);
        Assert.True(me.transform.GetChild(3).gameObject.activeSelf);
    }

    [Fact]
    public void APlaneFliesGlidesAndIsSwitchedOffOnceItLands()
    {
        var me = Room();
        var f16 = Vehicle("f16").GetComponent<airplaneCtrl>();
        Walk("Vertical", -1, 2);
        // Two seconds of thrust climb to 1 to 3 units. Once thrust is released, the body becomes
        // non-kinematic with drag 2, so it glides.
        Do("click IN", "press thrust", "wait 2");
        Assert.InRange(f16.transform.position.y, 1, 3);
        Do("release thrust", "wait 0.1");
        Assert.False(f16.rb.isKinematic);
        Assert.Equal(2, f16.rb.drag);
        // Leaving in the air keeps airplaneCtrl on. Within five seconds the plane reaches y 0, and
        // airplaneCtrl then turns itself off.
        Do("click IN", "wait 0.1");
        Assert.True(f16.enabled);
        Do("wait 5");
        Assert.Equal(0, f16.transform.position.y, 2);
        Assert.False(f16.enabled);
    }

    [Fact]
    public void FlightRulesClimbBelowAHundredCruiseAboveAndCapTheSpeed()
    {
        Room();
        var plane = Vehicle("airplane").GetComponent<airplaneCtrl>();
        plane.enabled = true;
        // After 6 s at full acceleration the plane is at its speed cap: the next second covers
        // about 50 units in z and climbs one eighth of that, about 6.25 units, because it is still
        // below 100.
        plane.airplaneAccerFd(1);
        Do("wait 6");
        var a = plane.transform.position;
        Do("wait 1");
        var b = plane.transform.position;
        Assert.InRange(b.z - a.z, 49, 51);
        Assert.InRange(b.y - a.y, (b.z - a.z) / 8 - 0.1f, (b.z - a.z) / 8 + 0.1f);
        // At y 150, above a hundred, height holds steady. With acceleration at 0 it sinks 4 to 12
        // units in a second and ends at z 90 to 100 after the two seconds.
        plane.transform.position = new Vector3(0, 150, 0);
        Do("wait 1");
        Assert.Equal(150, plane.transform.position.y, 2);
        plane.airplaneAccerFd(0);
        Do("wait 1");
        Assert.InRange(plane.transform.position.y, 138, 146);
        Assert.InRange(plane.transform.position.z, 90, 100);
    }
}
