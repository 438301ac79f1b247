/*
 * Replaces Blade.CheckBoneBreak with a prefix that always skips the original and reports the
 * decision through __result. It estimates a hit point, derives a speed-based magnitude when the
 * caller passes none, scales that by the slash or stab bone multiplier, and reports a break above
 * 9.
 */
using HarmonyLib;
using UnityEngine;

//Detects if a bone is cut
[HarmonyPatch(typeof(Blade))]
public static class BladeCuttingPatch
{
    [HarmonyPatch("CheckBoneBreak")]
    [HarmonyPrefix]
    public static bool CheckBoneBreak_Prefix(Blade __instance,
        IWeaponDamageable damageable,
        Collider collision,
        ref bool __result,
        float collisionMagnitude = -1f)
    {
        // Skip if no Rigidbody
        if (collision.attachedRigidbody == null)
        {
            // A collider without an attached Rigidbody never breaks.
            __result = false;
            return false; // skip original
        }

        Vector3 closestHit = collision.ClosestPoint(__instance.gameObject.transform.position);
        Vector3 hitColliderPosition = __instance.bladeTriggerCollider.ClosestPoint(collision.attachedRigidbody.transform.position);
        // The midpoint between the closest point on each collider to the other body.
        Vector3 hitPoint = (closestHit + hitColliderPosition) / 2f;

        // The default of −1 marks that no magnitude was supplied.
        if (collisionMagnitude < 0f)
        {
            Vector3 otherPointVelocity = collision.attachedRigidbody.GetPointVelocity(hitPoint);
            Vector3 weaponPointVelocity = __instance.weaponRigidbody.GetPointVelocity(hitPoint);
            Vector3 relativeVel = otherPointVelocity - weaponPointVelocity;

            // Linear + axial motion
            float linearSpeedSq = relativeVel.sqrMagnitude;
            Vector3 bladeAxis = __instance.bladeTriggerCollider.transform.up.normalized;
            float axialVelocity = Vector3.Dot(relativeVel, bladeAxis);
            float axialSpeed = Mathf.Abs(axialVelocity);
            // Squared relative speed plus speed along the blade axis. For example, a velocity of
            // (3,0,4) with the axis along z gives 25 + 4 = 29.
            collisionMagnitude = linearSpeedSq + axialSpeed;
        }

        float scaledMagnitude = !__instance.IsStabbing(collision)
            ? collisionMagnitude * __instance.slashBoneMultiplier
            : collisionMagnitude * __instance.stabBoneMultiplier;

        // For example, 29 × slashBoneMultiplier 0.5 = 14.5, which is above 9, so the bone breaks.
        if (scaledMagnitude > 9f)
        {
            __result = true;
            return false; // skip original
        }

        __result = false;
        return false; // still skip original
    }
}
