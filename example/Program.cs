/*
 * Calls LoadPlugin before anything else because the clash script is added by a postfix on
 * Weapon.Awake, so a weapon built before loading would have none. The blade, the bone and the two
 * players are reused by the later steps, so each step sees whatever the steps before it left
 * behind. That makes the order of the steps matter, and it shapes what each line prints.
 */
using System;
using System.Linq;
using MoveClasses;
using PlayerHelpers;
using UnityEngine;

// Plays the host: loads the plugin as the loader would, then plays each job of the mod once.
Host.LoadPlugin();

foreach (JointType type in new[] { JointType.Head, JointType.Shoulder, JointType.LeftWrist, JointType.Neck })
{
    Console.WriteLine($"Joint {type}: force {PlayerJointHelpers.GetMaxForceForJointType(type, false)}, spring {PlayerJointHelpers.GetMaxJointSpringForJointType(type, false)}");
}
Console.WriteLine($"Joint Elbow (legacy): force {PlayerJointHelpers.GetMaxForceForJointType(JointType.Elbow, true)}, spring {PlayerJointHelpers.GetMaxJointSpringForJointType(JointType.Elbow, true)}");

foreach (BluntDamageType kind in Enum.GetValues(typeof(BluntDamageType)))
{
    // Every kind gets the same mass of 4 and speed of 10, so the damage kind is the only thing
    // that differs between these lines.
    Console.WriteLine($"Blunt {kind}: kinetic energy multiplier {BluntDamageHelpers.CalculateKineticEnergyMultiplier(Host.BuildDealer(kind), 4f, 10f):F2}");
}

Blade blade = Host.BuildBlade();
Collider bone = Host.BuildPart("Bone", true, true, true);
blade.weaponRigidbody.velocity = new Vector3(0f, 0f, 2f);
Console.WriteLine($"Bone break at 2 m/s: {blade.CheckBoneBreak(bone.GetComponent<BodyPart>(), bone)}");
blade.weaponRigidbody.velocity = new Vector3(0f, 0f, 4f);
Console.WriteLine($"Bone break at 4 m/s: {blade.CheckBoneBreak(bone.GetComponent<BodyPart>(), bone)}");

Collider organ = Host.BuildPart("Organ", true, false, false);
Collider flesh = Host.BuildPart("Flesh", false, false, true);
Collider crate = Host.BuildCuttable();
// The blade's velocity is still 4 m/s from the second bone check, so the bone is cut at that
// speed. The organ is cut first and the crate last.
foreach (Collider target in new[] { organ, bone, flesh, crate })
{
    blade.HandleBladeCutStart(target, blade);
    Console.WriteLine($"Cut {target.name}: body part left {target.GetComponent<BodyPart>() != null}, penetrated {blade.penetratingGameObjects.Contains(target.gameObject)}");
}
ConfigurableJoint joint = blade.joint;
Console.WriteLine($"Drag joint on {joint.connectedBody.name}: angular {joint.angularXMotion}/{joint.angularYMotion}/{joint.angularZMotion}, linear {joint.xMotion}/{joint.yMotion}/{joint.zMotion}, dampers angular {joint.angularXDrive.positionDamper} x {joint.xDrive.positionDamper} y {joint.yDrive.positionDamper} z {joint.zDrive.positionDamper}");

Player attacker = Host.BuildPlayer("Attacker", 0f, 1);
Player defender = Host.BuildPlayer("Defender", 2f, 2);
Console.WriteLine($"Weapons carry a WeaponClashScript: {attacker.weapon.GetComponent<WeaponClashScript>() != null}");
Func<string> strengths = () => string.Join(" ", defender.joints.Select(j => j.currentPercent.ToString("F1")));
Console.WriteLine($"Defender's joints (hip, legs, arms): {strengths()}");
attacker.weapon.gameObject.SendMessage("OnCollisionEnter", Host.Contact(defender.weapon, new Vector3(0f, 0f, 30f)));
Console.WriteLine($"After the clash: {strengths()}");
Time.Advance(1.5f);
Console.WriteLine($"1.5 s later: {strengths()}");
// The second clash is sent with the attacker's clash script switched off.
attacker.weapon.GetComponent<WeaponClashScript>().SetEnable(false);
attacker.weapon.gameObject.SendMessage("OnCollisionEnter", Host.Contact(defender.weapon, new Vector3(0f, 0f, 30f)));
Console.WriteLine($"Clash with the switch off: {strengths()}");
