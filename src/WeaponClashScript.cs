/*
 * Staggers the holder of a weapon that this weapon strikes. A strong enough collision with a
 * Rigidbody on the "Weapons" layer lowers JointStrength percentages along the other weapon's
 * grabbing arms and on the hip, both hips and both knees. Coroutines started on this component
 * then give the strength back in three steps. Clashes between two weapons under the same
 * PlayerHealth are ignored, and the component removes itself in a scene named "MoveEditor".
 * SetEnable can switch clashes off at runtime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Unity adds a Rigidbody if the object lacks one when this component is added.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class WeaponClashScript : MonoBehaviour
{
    /// <summary>
    /// For example, an impulse of 20 yields a push of 8.
    /// </summary>
    [Tooltip("Scale applied to collision impulse to produce visible bounce.")]
    [SerializeField] private float forceMultiplier = 0.4f;

    /// <summary>
    /// Any impulse of 125 or more already reaches this cap at the default multiplier.
    /// </summary>
    [Tooltip("Maximum impulse magnitude to avoid extreme launches.")]
    [SerializeField] private float maxImpulse = 50f;

    /// <summary>
    /// Starts true and is cleared in Awake only outside the MoveEditor scene.
    /// </summary>
    private bool isMoveEditor = true;


    private bool clashEnabled = true;

    public void SetEnable(bool enable)
    {
        clashEnabled = enable;
        Debug.Log($"clashEnabled{clashEnabled}");
    }

    private void Awake()
    {
        if (SceneManager.GetActiveScene().name == "MoveEditor")
        {
            // Removes only this component, not the GameObject.
            Destroy(this);
        }      
        else
        {
            isMoveEditor = false;
        }
    }
    private void OnCollisionEnter(Collision collision)
    {
        if (!clashEnabled)
        {
            Debug.Log($"didnt apply stagger because it is disabled");
            return;
        }
        if (isMoveEditor)
        {
            return;
        }

        // NameToLayer returns −1 when no layer has that name, so no object matches and clashes
        // stop.
        if (collision.gameObject.layer != LayerMask.NameToLayer("Weapons"))
        {
            return;
        }

        Rigidbody otherRB = collision.rigidbody;
        if (otherRB == null)
        {
            return;
        }

        ContactPoint[] contacts = collision.contacts;
        if (contacts == null || contacts.Length == 0)
        {
            return;
        }
        // The threshold is checked on the raw impulse, before the multiplier and the cap.
        if (collision.impulse.magnitude < 5f)
        {
            return;
        }
        // Get the hit position (average of all contact points)
        Vector3 hitPoint = Vector3.zero;
        for (int i = 0; i < contacts.Length; i++)
        {
            hitPoint += contacts[i].point;
        }
        // Averaging the contacts gives one hit point, which the per-hand distance weighting uses.
        hitPoint /= contacts.Length;

        // Calculate force based on impulse
        float pushForce = collision.impulse.magnitude * forceMultiplier;


        // For example, an impulse of 200 × 0.4 = 80 is capped to 50.
        pushForce = Mathf.Min(pushForce, maxImpulse);



        Weapon weapon = otherRB.GetComponent<Weapon>();
        Equipment equipment = otherRB.GetComponent<Equipment>();

        // When neither side has a PlayerHealth above it, both lookups are null and compare equal,
        // so that clash is skipped too.
        if (GetComponentInParent<PlayerHealth>() == collision.rigidbody.gameObject.GetComponentInParent<PlayerHealth>())
        {
            Debug.Log($"didnt apply stagger because your own weapons collided");
            return;
        }

        if (weapon != null)
        {
            List<Hand> grabbingHands = weapon.GetGrabbingHands();


            if (grabbingHands != null && grabbingHands.Count > 0)
            {
                applyStagger(grabbingHands, pushForce, otherRB, hitPoint, collision);
            }
        }

        // Checked independently of the weapon case, so a body that carries both components is
        // staggered twice.
        if (equipment != null)
        {
            List<Hand> grabbingHands = equipment.GetGrabbingHands();

            if (grabbingHands != null && grabbingHands.Count > 0)
            {
                applyStagger(grabbingHands, pushForce, otherRB, hitPoint, collision);
            }
        }
    }


    /// <summary>
    /// hands must be non-empty because hands[0] locates the hip. The impulse is first scaled by
    /// 3.2/ln(mass+1) and clamped to 1–100. For example, a push of 8 on a 1 kg weapon gives 8 ×
    /// 4.62 ≈ 36.9, and on a 10 kg weapon about 10.7.
    /// </summary>
    public void applyStagger(List<Hand> hands, float impulse, Rigidbody otherRB, Vector3 hitPoint, Collision collision)
    {
        // Heavier weapons stagger less per unit of impulse
        float massScaledImpulse = Mathf.Clamp(impulse * (3.2f / Mathf.Log(otherRB.mass + 1f)), 1f, 100f);

        // With two hands the impulse is split inversely by distance: each hand's weight is the
        // other hand's share of the two distances, so the hand nearer the hit point loses more.
        if (hands.Count == 2)
        {
            Hand handA = hands[0];
            Hand handB = hands[1];

            float distA = Vector3.Distance(handA.transform.position, hitPoint);
            float distB = Vector3.Distance(handB.transform.position, hitPoint);

            // The 0.001 keeps the division defined when both hands sit on the hit point.
            float totalDist = distA + distB + 0.001f;

            float weightA = distB / totalDist; // give closer hand more weight
            float weightB = distA / totalDist;

            float handDistance = Vector3.Distance(handA.transform.position, handB.transform.position);

            // Hands 0.3 apart give 0.4 and a multiplier of 1.6; at 0.9 apart or more the
            // multiplier is 1, so a narrower grip is staggered harder.
            float totalStrength = Mathf.Clamp01(0.1f + handDistance); // 0–1 range

            float impulseMultiplier = 2 - totalStrength;

            float scaledImpulse = massScaledImpulse * impulseMultiplier;
            // Each hand gets half of its weighted share. For example, 36.9 × 1.6 = 59.0; with
            // distA 0.2 and distB 0.6, hand A gets about 22.1 and hand B about 7.4.
            ApplyStaggerToHand(handA, scaledImpulse * weightA / 2, otherRB, hitPoint);
            ApplyStaggerToHand(handB, scaledImpulse * weightB / 2, otherRB, hitPoint);
        }
        else
        {
            // With one hand, or more than two, the impulse is multiplied by the raw, unclamped
            // distance, so a hand 2 units away takes double and one 0.5 away takes half.
            foreach (Hand hand in hands)
            {
                float distanceFactor = Vector3.Distance(hand.transform.position, hitPoint);
                float handImpulse = massScaledImpulse * distanceFactor;
                ApplyStaggerToHand(hand, handImpulse, otherRB, hitPoint);
            }
        }


        // getting relevant variables for hip stagger
        Transform hip = hands[0].gameObject.transform.parent.parent.parent.parent.parent.parent.parent;

        // The hip is the transform seven levels above the first hand, which ties this code to that
        // fixed hierarchy depth. The lever arm and impulse are flattened to the horizontal plane,
        // so the torque reflects yaw only. For example, a 0.5 arm perpendicular to an impulse of
        // 40 gives 20.
        Vector3 leverArm = hitPoint - hip.position;
        leverArm.y = 0;

        Vector3 hitVector = collision.impulse;
        hitVector.y = 0;

        Vector3 crossProduct = Vector3.Cross(leverArm, hitVector);

        float hipTorque = crossProduct.magnitude;



        ApplyStaggerToHip(hip, hipTorque);
    }

    private void ApplyStaggerToHip(Transform hip, float hipTorque)
    {
        // For example, a torque of 20 gives a reduction of 12 on the hip and 3.6 on each leg
        // joint. Any torque below about 16.7 still removes the minimum of 10.
        float reducePercent = Mathf.Clamp(hipTorque * 0.6f, 10, 150);
        float legReducePercent = reducePercent * 0.3f;


        // The hip joints are the JointStrength components at indices 2 and 3, and the knees are
        // reached through the ConfigurableJoints at the same indices, so the hip needs at least
        // four of each.
        JointStrength hipStrength = hip.GetComponent<JointStrength>();
        var jointStrengths = hip.GetComponents<JointStrength>();
        JointStrength hipJointLeftStrength = jointStrengths[2];
        JointStrength kneeLeftStrength = hip.GetComponents<ConfigurableJoint>()[2].connectedBody.GetComponent<JointStrength>();
        JointStrength hipJointRightStrength = jointStrengths[3];
        JointStrength kneeRightStrength = hip.GetComponents<ConfigurableJoint>()[3].connectedBody.GetComponent<JointStrength>();

        // Decrease strength
        hipStrength.currentPercent -= reducePercent;
        hipStrength.updateStrengthPercent = true;

        hipJointLeftStrength.currentPercent -= legReducePercent;
        hipJointLeftStrength.updateStrengthPercent = true;

        kneeLeftStrength.currentPercent -= legReducePercent;
        kneeLeftStrength.updateStrengthPercent = true;

        hipJointRightStrength.currentPercent -= legReducePercent;
        hipJointRightStrength.updateStrengthPercent = true;

        kneeRightStrength.currentPercent -= legReducePercent;
        kneeRightStrength.updateStrengthPercent = true;


        // Start restore coroutine
        float restoreTime = Mathf.Min(hipTorque / 300, 0.7f);
        StartCoroutine(RestoreHipAfterImpact(hipStrength, hipJointLeftStrength, kneeLeftStrength, hipJointRightStrength, kneeRightStrength, restoreTime, reducePercent, legReducePercent));
    }


    /// <summary>
    /// Waits 15%, 35% and 50% of waitTime, so the steps land at 15%, 50% and 100%. The hip regains
    /// 0.5 + 0.25 + 0.25 of its reduction and the legs 0.2 + 0.4 + 0.4, which adds back exactly
    /// what ApplyStaggerToHip removed.
    /// </summary>
    public IEnumerator RestoreHipAfterImpact(
        JointStrength hipStrength,
        JointStrength hipJointLeftStrength,
        JointStrength kneeLeftStrength,
        JointStrength hipJointRightStrength,
        JointStrength kneeRightStrength,
        float waitTime,
        float hipIncreasePercent,
        float legIncreasePercent
    )
    {
        float waitTime1 = waitTime * 0.15f;
        float waitTime2 = waitTime * 0.35f;
        float waitTime3 = waitTime * 0.5f;

        yield return new WaitForSeconds(waitTime1);

        // Increase strength step by step
        hipStrength.currentPercent += hipIncreasePercent * 0.5f;

        hipJointLeftStrength.currentPercent += legIncreasePercent * 0.2f;
        kneeLeftStrength.currentPercent += legIncreasePercent * 0.2f;
        hipJointRightStrength.currentPercent += legIncreasePercent * 0.2f;
        kneeRightStrength.currentPercent += legIncreasePercent * 0.2f;

        // Apply updates
        hipStrength.updateStrengthPercent = true;
        hipJointLeftStrength.updateStrengthPercent = true;
        kneeLeftStrength.updateStrengthPercent = true;
        hipJointRightStrength.updateStrengthPercent = true;
        kneeRightStrength.updateStrengthPercent = true;

        yield return new WaitForSeconds(waitTime2); // wait until 50% of waitTime

        hipStrength.currentPercent += hipIncreasePercent * 0.25f;

        hipJointLeftStrength.currentPercent += legIncreasePercent * 0.4f;
        kneeLeftStrength.currentPercent += legIncreasePercent * 0.4f;
        hipJointRightStrength.currentPercent += legIncreasePercent * 0.4f;
        kneeRightStrength.currentPercent += legIncreasePercent * 0.4f;

        hipStrength.updateStrengthPercent = true;
        hipJointLeftStrength.updateStrengthPercent = true;
        kneeLeftStrength.updateStrengthPercent = true;
        hipJointRightStrength.updateStrengthPercent = true;
        kneeRightStrength.updateStrengthPercent = true;

        yield return new WaitForSeconds(waitTime3); // wait until 100% of waitTime

        hipStrength.currentPercent += hipIncreasePercent * 0.25f;

        hipJointLeftStrength.currentPercent += legIncreasePercent * 0.4f;
        kneeLeftStrength.currentPercent += legIncreasePercent * 0.4f;
        hipJointRightStrength.currentPercent += legIncreasePercent * 0.4f;
        kneeRightStrength.currentPercent += legIncreasePercent * 0.4f;

        hipStrength.updateStrengthPercent = true;
        hipJointLeftStrength.updateStrengthPercent = true;
        kneeLeftStrength.updateStrengthPercent = true;
        hipJointRightStrength.updateStrengthPercent = true;
        kneeRightStrength.updateStrengthPercent = true;
    }








    /// <summary>
    /// The wrist is the nearest JointStrength at or above the hand, and the elbow, shoulder and
    /// scapula are taken from each one's direct parent. For example, a value of 22.1 removes 22.1
    /// from the wrist, 44.2 from the elbow, 22.1 from the shoulder and about 11.1 from the scapula.
    /// </summary>
    private void ApplyStaggerToHand(Hand hand, float reducePercent, Rigidbody otherRB, Vector3 hitPoint)
    {
        JointStrength wrist = hand.gameObject.GetComponentInParent<JointStrength>();
        JointStrength elbow = wrist.gameObject.transform.parent.GetComponent<JointStrength>();
        JointStrength shoulder = elbow.gameObject.transform.parent.GetComponent<JointStrength>();
        JointStrength scapula = shoulder.gameObject.transform.parent.GetComponent<JointStrength>();

        // Decrease strength
        wrist.currentPercent -= reducePercent * 0.5f * 2;
        wrist.updateStrengthPercent = true;

        elbow.currentPercent -= reducePercent * 1f * 2;
        elbow.updateStrengthPercent = true;

        shoulder.currentPercent -= reducePercent * 0.5f * 2;
        shoulder.updateStrengthPercent = true;

        scapula.currentPercent -= reducePercent * 0.25f * 2;
        scapula.updateStrengthPercent = true;

        // Start restore coroutine
        float restoreTime = Mathf.Min(reducePercent / 25 / otherRB.mass, 1f);
        StartCoroutine(RestoreLimbsAfterImpact(wrist, elbow, shoulder, scapula, restoreTime, reducePercent));
    }

    /// <summary>
    /// Each joint gets back 1 + 0.5 + 0.5 = 2 times its factor across the three steps, which
    /// matches the doubled reduction in ApplyStaggerToHand. As far as this class's arithmetic goes,
    /// every joint returns to its starting value.
    /// </summary>
    public IEnumerator RestoreLimbsAfterImpact(
        JointStrength wrist,
        JointStrength elbow,
        JointStrength shoulder,
        JointStrength scapula,
        float waitTime,
        float increasePercent)
    {

        // The same 15%, 35% and 50% split as in the hip restore, so the steps land at 15%, 50% and
        // 100% of waitTime.
        float waitTime1 = waitTime * 0.15f;
        float waitTime2 = waitTime * 0.35f;
        float waitTime3 = waitTime * 0.5f;

        yield return new WaitForSeconds(waitTime1);

        // Increase strength step by step
        wrist.currentPercent += increasePercent * 0.5f * 1;
        elbow.currentPercent += increasePercent * 1f * 1;
        shoulder.currentPercent += increasePercent * 0.5f * 1;
        scapula.currentPercent += increasePercent * 0.25f * 1;

        // Apply updates
        wrist.updateStrengthPercent = true;
        elbow.updateStrengthPercent = true;
        shoulder.updateStrengthPercent = true;
        scapula.updateStrengthPercent = true;

        yield return new WaitForSeconds(waitTime2); // wait until 50% of waitTime

        wrist.currentPercent += increasePercent * 0.5f * 0.5f;
        elbow.currentPercent += increasePercent * 1f * 0.5f;
        shoulder.currentPercent += increasePercent * 0.5f * 0.5f;
        scapula.currentPercent += increasePercent * 0.25f * 0.5f;

        wrist.updateStrengthPercent = true;
        elbow.updateStrengthPercent = true;
        shoulder.updateStrengthPercent = true;
        scapula.updateStrengthPercent = true;

        yield return new WaitForSeconds(waitTime3); // wait until 100% of waitTime

        wrist.currentPercent += increasePercent * 0.5f * 0.5f;
        elbow.currentPercent += increasePercent * 1f * 0.5f;
        shoulder.currentPercent += increasePercent * 0.5f * 0.5f;
        scapula.currentPercent += increasePercent * 0.25f * 0.5f;

        wrist.updateStrengthPercent = true;
        elbow.updateStrengthPercent = true;
        shoulder.updateStrengthPercent = true;
        scapula.updateStrengthPercent = true;
    }


}
