// Plain stand-ins for the game's own classes that the mod patches or reads. The methods that the
// mod replaces keep plain bodies; once the mod is loaded they never run.
using System.Collections.Generic;
using MoveClasses;
using UnityEngine;

public interface IBlade
{
}

public interface IWeaponDamageable
{
    List<GameObject> bladePaintables { get; }

    bool IsOrgan();

    bool IsBone();

    void Destory(GameObject attacker, bool playEffects);

    List<GameObject> GetCuttableGameObjects();
}

public class Blade : MonoBehaviour, IBlade
{
    public bool disableLocalLogic;
    public bool bladePenetrating;
    public string colliderTagName;
    public ConfigurableJoint joint;
    public Rigidbody weaponRigidbody;
    public Transform dragPoint;
    public Collider bladeTriggerCollider;
    public float slashMultiplier = 1f;
    public float stabMultiplier = 1f;
    public float slashBoneMultiplier = 1f;
    public float stabBoneMultiplier = 1f;

    // What the blade penetrates, in order.
    public readonly List<GameObject> penetratingGameObjects = new List<GameObject>();

    private bool forceNotAsleepThisFrame;
    private float cutResistanceIncreaseVariable;
    private Vector3 collisionEnterPos;

    public void HandleBladeCutStart(Collider collision, IBlade iBlade)
    {
        forceNotAsleepThisFrame = true;
        collisionEnterPos = transform.position;
        bladePenetrating = true;
        AddPenetratingGameObject(collision.gameObject, collision, iBlade, null, null);
    }

    public bool CheckBoneBreak(IWeaponDamageable damageable, Collider collision, float collisionMagnitude = -1f)
    {
        return collisionMagnitude * slashBoneMultiplier > 20f + cutResistanceIncreaseVariable;
    }

    // Stabbing when the blade moves mostly along its own axis.
    public bool IsStabbing(Collider collision)
    {
        return Mathf.Abs(Vector3.Dot(weaponRigidbody.velocity.normalized, transform.up)) > 0.7f;
    }

    private void AddPenetratingGameObject(GameObject penetrated, Collider collider, IBlade iBlade,
        List<GameObject> paintables, List<GameObject> cuttables)
    {
        penetratingGameObjects.Add(penetrated);
    }
}

// A body part: an organ, a bone (an organ that is also a bone) or flesh.
public class BodyPart : MonoBehaviour, IWeaponDamageable
{
    public bool organ;
    public bool bone;

    public List<GameObject> bladePaintables { get; } = new List<GameObject>();

    public bool IsOrgan() => organ;

    public bool IsBone() => bone;

    // The part is taken off its GameObject.
    public void Destory(GameObject attacker, bool playEffects) => Destroy(this);

    public List<GameObject> GetCuttableGameObjects() => new List<GameObject> { gameObject };
}

public class CuttableObject : MonoBehaviour
{
}

public enum BluntDamageType
{
    Head,
    Organ,
    Limb
}

public class BluntDamageDealer : MonoBehaviour
{
    public BluntDamageType bluntDamageType;
}

public static class BluntDamageHelpers
{
    // Kinetic energy of the hit, in hundreds of joules.
    public static float CalculateKineticEnergyMultiplier(BluntDamageDealer bluntDamageDealer, float mass, float speed)
    {
        return 0.5f * mass * speed * speed / 100f;
    }
}

public class Hand : MonoBehaviour
{
}

public class PlayerHealth : MonoBehaviour
{
}

public class JointStrength : MonoBehaviour
{
    public float currentPercent = 100f;
    public bool updateStrengthPercent;
}

public class Weapon : MonoBehaviour
{
    public List<Hand> grabbingHands = new List<Hand>();

    private void Awake()
    {
    }

    public List<Hand> GetGrabbingHands() => grabbingHands;
}

public class Equipment : MonoBehaviour
{
    public List<Hand> grabbingHands = new List<Hand>();

    public List<Hand> GetGrabbingHands() => grabbingHands;
}

namespace MoveClasses
{
    public enum JointType
    {
        Head,
        Neck,
        LowerWaist,
        UpperWaist,
        Pelvis,
        WholeBody,
        Scapula,
        Shoulder,
        Elbow,
        LeftWrist,
        RightWrist,
        LeftHip,
        RightHip,
        LeftKnee,
        RightKnee,
        LeftAnkle,
        RightAnkle
    }
}

namespace PlayerHelpers
{
    public static class PlayerJointHelpers
    {
        public static float GetMaxForceForJointType(JointType jointType, bool legacy)
        {
            return legacy ? 5000f : 1000f;
        }

        public static float GetMaxJointSpringForJointType(JointType jointType, bool legacy)
        {
            return legacy ? GetMaxJointSpringForJointTypeLegacy(jointType) : 5000f;
        }

        public static float GetMaxJointSpringForJointTypeLegacy(JointType jointType)
        {
            return jointType == JointType.Head ? 20000f : 8000f;
        }
    }
}
