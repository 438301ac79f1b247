/*
 * Checks the patched Blade cut-start and bone-break logic against parts and objects built by Host.
 * xUnit makes a new instance for each test, so every test gets a new sword whose velocity,
 * multipliers and drag joint start fresh. The plugin still loads only once per run, because Host
 * keeps a static flag. The cut tests look at what the blade keeps afterwards: the GameObjects it
 * lists as penetrated, its drag joint, and whether a part's BodyPart was destroyed.
 */
using HarmonyLib;
using UnityEngine;
using Xunit;

public class BladeTests
{
    private readonly Blade blade;

    public BladeTests()
    {
        Host.LoadPlugin();
        blade = Host.BuildBlade();
    }

    [Fact]
    public void CutStartDestroysOrgansHoldsFleshAndRegistersCuttables()
    {
        Collider organ = Host.BuildPart("Organ", true, false, false);
        Collider flesh = Host.BuildPart("Flesh", false, false, true);
        Collider crate = Host.BuildCuttable();
        foreach (Collider target in new[] { organ, flesh, crate })
        {
            blade.HandleBladeCutStart(target, blade);
        }
        // The organ has no rigidbody; it is destroyed and never listed. The crate has no rigidbody
        // either, so the joint stays on the flesh that was cut before it.
        Assert.Null(organ.GetComponent<BodyPart>());
        Assert.True(blade.bladePenetrating);
        Assert.Same(flesh.GetComponent<Rigidbody>(), blade.joint.connectedBody);
        Assert.Equal(new[] { flesh.gameObject, crate.gameObject }, blade.penetratingGameObjects);
    }

    [Fact]
    public void CutStartBreaksBonesOnlyWhenTheBoneCheckPasses()
    {
        Collider bone = Host.BuildPart("Bone", true, true, true);
        blade.weaponRigidbody.velocity = new Vector3(0f, 0f, 2f);
        // At 2 m/s against a resting bone the estimate is 4, under the limit, so the bone stays.
        // At 4 m/s the estimate is 16, and the bone breaks.
        blade.HandleBladeCutStart(bone, blade);
        Assert.NotNull(bone.GetComponent<BodyPart>());
        blade.weaponRigidbody.velocity = new Vector3(0f, 0f, 4f);
        blade.HandleBladeCutStart(bone, blade);
        Assert.Null(bone.GetComponent<BodyPart>());
        // Neither cut lists the bone as penetrated, whether it broke or not.
        Assert.Empty(blade.penetratingGameObjects);
    }

    [Fact]
    public void CutStartWithoutLocalLogicOnlyRegistersPenetration()
    {
        Collider organ = Host.BuildPart("Organ", true, false, false);
        Collider flesh = Host.BuildPart("Flesh", false, false, true);
        blade.disableLocalLogic = true;
        // With local logic off, the organ is neither destroyed nor listed, and no drag joint is
        // made.
        blade.HandleBladeCutStart(organ, blade);
        blade.HandleBladeCutStart(flesh, blade);
        Assert.NotNull(organ.GetComponent<BodyPart>());
        Assert.Equal(new[] { flesh.gameObject }, blade.penetratingGameObjects);
        Assert.Null(blade.joint);
    }

    [Fact]
    public void CutStartFindsTheDamageableAndBodyOnTheParent()
    {
        Collider flesh = Host.BuildPart("Flesh", false, false, true);
        // The skin collider has no BodyPart or Rigidbody of its own. Both are found on its parent,
        // and the parent is what gets listed.
        Collider skin = Host.Child(flesh.gameObject, "Skin", Vector3.zero).AddComponent<Collider>();
        blade.HandleBladeCutStart(skin, blade);
        Assert.Equal(new[] { flesh.gameObject }, blade.penetratingGameObjects);
        Assert.Same(flesh.GetComponent<Rigidbody>(), blade.joint.connectedBody);
    }

    [Fact]
    public void CutStartWithoutRigidbodyMakesNoJoint()
    {
        Collider fat = Host.BuildPart("Fat", false, false, false);
        blade.HandleBladeCutStart(fat, blade);
        Assert.Equal(new[] { fat.gameObject }, blade.penetratingGameObjects);
        Assert.Null(blade.joint);
    }

    [Fact]
    public void DragJointDampsByMultipliersAndResistanceAndIsReconnected()
    {
        blade.stabMultiplier = 2f;
        // Sets the private resistance field through reflection so that the stab damper reaches its
        // floor.
        AccessTools.Field(typeof(Blade), "cutResistanceIncreaseVariable").SetValue(blade, 200f);
        blade.HandleBladeCutStart(Host.BuildPart("Flesh", false, false, true), blade);
        ConfigurableJoint joint = blade.joint;
        Assert.Same(blade.weaponRigidbody.gameObject, joint.gameObject);
        // The drag point's local position, (0, 0.3, 0) under the blade, becomes the anchor of the
        // joint on the sword.
        Assert.Equal(blade.dragPoint.localPosition, joint.anchor);
        Assert.Equal(new[] { ConfigurableJointMotion.Free, ConfigurableJointMotion.Locked, ConfigurableJointMotion.Locked },
            new[] { joint.angularXMotion, joint.angularYMotion, joint.angularZMotion });
        Assert.Equal(new[] { ConfigurableJointMotion.Locked, ConfigurableJointMotion.Free, ConfigurableJointMotion.Free },
            new[] { joint.xMotion, joint.yMotion, joint.zMotion });
        Assert.True(joint.enableCollision);
        // Slash: 3000 - 2 * (1000 - 200); stab: 3000 - 2 * 2000, held at the floor of 50.
        Assert.Equal(new[] { 1400f, 1400f, 50f, 50f, 1400f }, new[]
        {
            joint.angularXDrive.positionDamper, joint.angularYZDrive.positionDamper,
            joint.xDrive.positionDamper, joint.yDrive.positionDamper, joint.zDrive.positionDamper
        });

        Collider next = Host.BuildPart("Flesh", false, false, true);
        // A second cut reuses the same joint and only moves its connected body.
        blade.HandleBladeCutStart(next, blade);
        Assert.Same(joint, blade.joint);
        Assert.Same(next.GetComponent<Rigidbody>(), joint.connectedBody);
    }

    // Estimated: squared relative speed plus speed along the blade, 1 + 2.7² + 1 = 9.29.
    [Fact]
    public void BoneCheckEstimatesTheHitFromPointVelocities()
    {
        Collider bone = Host.BuildPart("Bone", true, true, true);
        blade.weaponRigidbody.velocity = new Vector3(0f, 0f, 2f);
        // At (0, 0, 2) the blade moves across its up axis, so the estimate is only 4.
        Assert.False(blade.CheckBoneBreak(bone.GetComponent<BodyPart>(), bone));
        blade.weaponRigidbody.velocity = new Vector3(0f, 1f, 2.7f);
        Assert.True(blade.CheckBoneBreak(bone.GetComponent<BodyPart>(), bone));
    }

    [Fact]
    public void BoneCheckTakesAGivenMagnitudeOverTheEstimate()
    {
        Collider bone = Host.BuildPart("Bone", true, true, true);
        blade.weaponRigidbody.velocity = new Vector3(0f, 0f, 4f);
        // Blade and bone move alike, so the relative speed and the estimate are both 0. A given
        // magnitude of 10 clears the limit of 9.
        bone.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 4f);
        Assert.False(blade.CheckBoneBreak(bone.GetComponent<BodyPart>(), bone));
        Assert.True(blade.CheckBoneBreak(bone.GetComponent<BodyPart>(), bone, 10f));
    }

    [Fact]
    public void BoneCheckScalesSlashAndStabAgainstNine()
    {
        Collider bone = Host.BuildPart("Bone", true, true, true);
        blade.stabBoneMultiplier = 2f;
        // Moving along z is a slash, scaled by a slash multiplier of 1, so 9 fails and 9.01
        // passes: the comparison is strict.
        blade.weaponRigidbody.velocity = new Vector3(0f, 0f, 1f);
        Assert.False(blade.CheckBoneBreak(bone.GetComponent<BodyPart>(), bone, 9f));
        Assert.True(blade.CheckBoneBreak(bone.GetComponent<BodyPart>(), bone, 9.01f));
        // Moving along up is a stab, scaled by 2: 4.5 gives 9 and fails, while 4.51 gives 9.02 and
        // passes.
        blade.weaponRigidbody.velocity = new Vector3(0f, 1f, 0f);
        Assert.False(blade.CheckBoneBreak(bone.GetComponent<BodyPart>(), bone, 4.5f));
        Assert.True(blade.CheckBoneBreak(bone.GetComponent<BodyPart>(), bone, 4.51f));
    }

    [Fact]
    public void BoneCheckWithoutRigidbodyIsFalse()
    {
        Collider bone = Host.BuildPart("Bone", true, true, false);
        // A bone without a rigidbody does not break, even with a given magnitude of 100.
        Assert.False(blade.CheckBoneBreak(bone.GetComponent<BodyPart>(), bone, 100f));
    }
}
