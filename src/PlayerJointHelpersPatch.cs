/*
 * Replaces PlayerJointHelpers' per-joint maximum force and maximum spring lookups with fixed
 * tables, and both prefixes always skip the original. In legacy mode, force becomes float.MaxValue
 * and spring is delegated to GetMaxJointSpringForJointTypeLegacy. Joint types missing from a
 * switch keep the default of 100.
 */
using HarmonyLib;
using PlayerHelpers;
using MoveClasses;

[HarmonyPatch(typeof(PlayerJointHelpers))]
public static class PlayerJointHelpersPatch
{
    [HarmonyPatch("GetMaxForceForJointType")]
    [HarmonyPrefix]
    public static bool GetMaxForceForJointType_Prefix(JointType jointType, bool legacy, ref float __result)
    {
        // Scales only shoulder through wrist. For example, shoulder and elbow get 1400 × 0.6 =
        // 840, hips 480, knees 387.6, ankles 285.6 and wrists 180. With globalMultiplier at 1, the
        // torso entries stay at 1500.
        float limbMultiplier = 0.6f;
        float globalMultiplier = 1f;

        // Run your own logic instead
        if (legacy)
        {
            __result = float.MaxValue;
            return false; // Skip original
        }

        // Used for any JointType that no case matches.
        float jointForce = 100;

        switch (jointType)
        {
            case JointType.Head:
                // Head and scapula values are not scaled by either multiplier.
                jointForce = 2500;
                break;
            case JointType.LowerWaist:
            case JointType.UpperWaist:
                jointForce = 1500 * globalMultiplier;
                break;
            case JointType.Pelvis:
            case JointType.WholeBody:
                jointForce = 1500 * globalMultiplier;
                break;
            case JointType.Scapula:
                jointForce = 150;
                break;

            case JointType.Shoulder:
                jointForce = 1400 * limbMultiplier;
                break;
            case JointType.Elbow:
                jointForce = 1400 * limbMultiplier;
                break;

            case JointType.LeftHip:
            case JointType.RightHip:
                jointForce = 800 * limbMultiplier;
                break;
            case JointType.LeftKnee:
            case JointType.RightKnee:
                jointForce = 646 * limbMultiplier;
                break;

            case JointType.LeftAnkle:
            case JointType.RightAnkle:
                jointForce = 476 * limbMultiplier;
                break;

            case JointType.LeftWrist:
            case JointType.RightWrist:
                jointForce = 300 * limbMultiplier;
                break;
        }

        __result = jointForce;
        return false; // Skip original
    }


    [HarmonyPatch("GetMaxJointSpringForJointType")]
    [HarmonyPrefix]
    public static bool GetMaxJointSpringForJointType_Prefix(JointType jointType, bool legacy, ref float __result)
    {
        // With 1.4, shoulder and elbow get 9800, hips 5600, knees and ankles 2380, and wrists
        // 1400.
        float limbMultiplier = 1.4f;
        float globalMultiplier = 1f;

        // Run your own logic instead
        if (legacy)
        {
            // The legacy path reuses the helper's own legacy table instead of the values below.
            __result = PlayerJointHelpers.GetMaxJointSpringForJointTypeLegacy(jointType);
            return false; // Skip original
        }

        // Used for any JointType that no case matches.
        float jointSpring = 100;

        switch (jointType)
        {
            case JointType.Head:
                jointSpring = 10000;
                break;
            case JointType.LowerWaist:
            case JointType.UpperWaist:
            case JointType.Pelvis:
            case JointType.WholeBody:
                jointSpring = 10000 * globalMultiplier;
                break;
            case JointType.Scapula:
                jointSpring = 1000;
                break;

            case JointType.Shoulder:
            case JointType.Elbow:
                jointSpring = 7000 * limbMultiplier;
                break;

            case JointType.LeftHip:
            case JointType.RightHip:
                jointSpring = 4000 * limbMultiplier;
                break;
            case JointType.LeftKnee:
            case JointType.RightKnee:
                jointSpring = 1700 * limbMultiplier;
                break;

            case JointType.LeftAnkle:
            case JointType.RightAnkle:
                jointSpring = 1700 * limbMultiplier;
                break;

            case JointType.LeftWrist:
            case JointType.RightWrist:
                jointSpring = 1000 * limbMultiplier;
                break;
        }

        __result = jointSpring;
        return false; // Skip original
    }

}
