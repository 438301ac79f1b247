/*
 * Replaces Blade's cut-start handling with a Harmony prefix that returns false on every path, so
 * the game's own HandleBladeCutStart never runs. The prefix looks for an IWeaponDamageable on the
 * hit collider, then on its parent. Organs are destroyed outright; bones are destroyed only when
 * CheckBoneBreak, which is itself replaced by the prefix in BladeCuttingPatch, reports a break.
 * Other damageables are registered through the private AddPenetratingGameObject and then pinned to
 * the weapon with a damped ConfigurableJoint. Colliders with no damageable but a CuttableObject
 * are only registered. Private Blade members are reached through reflection handles that are
 * resolved once, when the class loads.
 */
using System.Reflection;
using UnityEngine;
using HarmonyLib;

/// <summary>
/// The class-level attribute sets the target type for every patch in the class, and each method
/// names its own target method.
/// </summary>
[HarmonyPatch(typeof(Blade))]
public static class BladeCuttingJointPatch
{
    // Reflection for private fields and methods
    private static readonly FieldInfo forceNotAsleepField =
        AccessTools.Field(typeof(Blade), "forceNotAsleepThisFrame");

    /// <summary>
    /// The value is read later with a cast to float, so the field must hold a float or the unboxing
    /// throws.
    /// </summary>
    private static readonly FieldInfo cutResistanceField =
        AccessTools.Field(typeof(Blade), "cutResistanceIncreaseVariable");

    /// <summary>
    /// Overwritten with the blade's world position each time a non-organ damageable is entered with
    /// local logic enabled.
    /// </summary>
    private static readonly FieldInfo collisionEnterPosField =
        AccessTools.Field(typeof(Blade), "collisionEnterPos");

    /// <summary>
    /// Invoked with five arguments, so their order and types must match the private method's
    /// signature or the reflection call throws.
    /// </summary>
    private static readonly MethodInfo addPenetratingMethod =
        AccessTools.Method(typeof(Blade), "AddPenetratingGameObject");


    /// <summary>
    /// Harmony binds __instance to the Blade and binds collision and iBlade by name to the target's
    /// parameters.
    /// </summary>
    [HarmonyPatch("HandleBladeCutStart")]
    [HarmonyPrefix]
    public static bool HandleBladeCutStart_Prefix(Blade __instance, Collider collision, IBlade iBlade)
    {
        // Set first, so that the flag holds on every path, including the early returns below.
        forceNotAsleepField.SetValue(__instance, true);

        GameObject hit = collision.gameObject;
        IWeaponDamageable damageable =
            collision.transform.GetComponent<IWeaponDamageable>();

        // When the collider itself has no damageable, the parent is tried. hit then becomes the
        // parent object, so the penetration record names the object that carries the damageable.
        if (damageable == null && collision.transform.parent != null)
        {
            damageable =
                collision.transform.parent.GetComponent<IWeaponDamageable>();

            hit = collision.transform.parent.gameObject;
        }

        if (damageable != null)
        {
            if (damageable.IsOrgan())
            {
                // We don't need local logic anymore for pure organs
                if (__instance.disableLocalLogic)
                {
                    // With local logic disabled, organs are left entirely alone here: nothing is
                    // destroyed.
                    return false;
                }

                // For organs or bones, handle destruction (skip original)
                if (damageable.IsBone())
                {
                    // A bone is destroyed only when the patched CheckBoneBreak sets a true result,
                    // which means a scaled impact magnitude above 9.
                    if (__instance.CheckBoneBreak(damageable, collision))
                    {
                        damageable.Destory(null, true);
                    }
                }
                else
                {
                    damageable.Destory(null, true);
                }

                return false; // skip original
            }

            // Generic damageable handling (not organ)
            __instance.bladePenetrating = true;
            // The tag comes from the collider's own object and not from hit, so it stays the
            // child's tag even when the damageable was found on the parent.
            __instance.colliderTagName = collision.gameObject.tag;

            addPenetratingMethod.Invoke(__instance,
                new object[] { hit, collision, iBlade, damageable.bladePaintables, damageable.GetCuttableGameObjects() }
            );

            // Nothing more to do when local logic is disabled
            if (__instance.disableLocalLogic)
            {
                return false;
            }

            // Continue with local logic (skip original)
            collisionEnterPosField.SetValue(__instance, __instance.gameObject.transform.position);

            // Use GetComponent on Rigidbody safely
            Rigidbody collisionRB =
                collision.GetComponent<Rigidbody>()
                ?? collision.transform.parent?.GetComponent<Rigidbody>();
            // With no Rigidbody on the collider or its parent, no joint is made, but the
            // penetration has already been recorded.
            if (collisionRB == null) return false;

            // Joint logic
            if (__instance.joint == null || __instance.joint.connectedBody == null)
            {
                // A new joint is built only when there is none or the old one has lost its
                // connected body; otherwise the existing joint is just retargeted below.
                var newJoint = __instance.weaponRigidbody.gameObject.AddComponent<ConfigurableJoint>();
                __instance.joint = newJoint;

                // The anchor is expressed in the local space of the weapon Rigidbody's object,
                // because that is the object the joint was added to.
                newJoint.anchor = __instance.dragPoint.transform.localPosition;
                newJoint.connectedBody = collisionRB;

                // Angular control
                newJoint.angularXMotion = ConfigurableJointMotion.Free;   // pitch
                // Only pitch is left free, so the blade can rotate about one axis inside the cut.
                newJoint.angularYMotion = ConfigurableJointMotion.Locked; // lock yaw
                newJoint.angularZMotion = ConfigurableJointMotion.Locked; // lock roll

                // Linear control
                newJoint.xMotion = ConfigurableJointMotion.Locked;
                // Linear X is locked while Y and Z are free, so the body can slide along the blade
                // in two directions.
                newJoint.yMotion = ConfigurableJointMotion.Free;
                newJoint.zMotion = ConfigurableJointMotion.Free;
                newJoint.enableCollision = true;


                // Acts both as the cap on the multipliers and as the base from which the dampers
                // are taken.
                float maxMultiplier = 3000;

                // Get cutResistance + clamp multipliers
                float cutResistance = (float)cutResistanceField.GetValue(__instance);
                // For example, slashMultiplier 2 with cutResistance 500 gives 1500, and
                // stabMultiplier 1 gives 1000. A resistance above 1000 × slashMultiplier makes
                // this value negative.
                float cappedSlashMultiplier = 1000 * __instance.slashMultiplier - cutResistance;
                float cappedStabMultiplier = 1000 * __instance.stabMultiplier;

                cappedSlashMultiplier = Mathf.Min(cappedSlashMultiplier, maxMultiplier);
                cappedStabMultiplier = Mathf.Min(cappedStabMultiplier, maxMultiplier);

                // Damping that **penalizes swinging through**
                float stiffnessFactor = 2.0f; // >1 = more stiff
                // damper = max(50, 3000 − 2 × capped). A capped value of 1000 gives 1000; any
                // value of 1475 or more bottoms out at 50; a negative slash value pushes the
                // damper above 3000.
                float slashDamper = Mathf.Max(50f, maxMultiplier - cappedSlashMultiplier * stiffnessFactor);
                float stabDamper = Mathf.Max(50f, maxMultiplier - cappedStabMultiplier * stiffnessFactor);

                // Apply drives (spring = 0 → pure resistance)
                var angularDrive = new JointDrive
                {
                    positionSpring = 0f,
                    positionDamper = slashDamper,
                    maximumForce = float.MaxValue
                };

                // A zero spring means the drives only resist velocity and never pull toward a
                // target. A maximumForce of float.MaxValue removes any force limit.
                var linearDrive = new JointDrive
                {
                    positionSpring = 0f,
                    positionDamper = stabDamper,
                    maximumForce = float.MaxValue
                };

                newJoint.angularXDrive = angularDrive;
                newJoint.angularYZDrive = angularDrive;
                newJoint.xDrive = linearDrive;
                newJoint.yDrive = linearDrive;
                newJoint.zDrive = angularDrive;
            }
            else
            {
                // Only the connected body is swapped here; the dampers set when the joint was
                // created are kept.
                __instance.joint.connectedBody = collisionRB;
            }
        }
        else
        {
            // Non-damageable object
            CuttableObject cuttableObject =
                collision.transform.GetComponent<CuttableObject>();

            if (cuttableObject == null)
            {
                // Falls back to the parent, as the damageable lookup does.
                cuttableObject = collision.transform.parent?.GetComponent<CuttableObject>();
            }


            if (cuttableObject != null)
            {
                // Passes the collider's own object even when the CuttableObject was found on the
                // parent, and passes null for both the paintables and the cuttable list.
                addPenetratingMethod.Invoke(
                    __instance,
                    new object[] { collision.gameObject, collision, iBlade, null, null }
                );
            }
        }

        // Skip original method execution
        return false;
    }
}
