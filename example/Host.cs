using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A player as the game builds one: a PlayerHealth over a hip, arms down to the hands, and a
/// held weapon.
/// </summary>
public class Player
{
    public GameObject hip;
    public Weapon weapon;
    public List<Hand> hands = new List<Hand>();

    // The hip's four with each knee after its hip joint, then each arm's scapula, shoulder, elbow
    // and wrist.
    public List<JointStrength> joints = new List<JointStrength>();
}

/// <summary>
/// The host's part, done as the loader and the game do it, in the stand-in engine.
/// </summary>
public static class Host
{
    private static bool loaded;

    // As the loader does: the plugin goes on a GameObject, so its Awake applies the patches.
    public static void LoadPlugin()
    {
        if (!loaded)
        {
            new GameObject("BepInEx_Manager").AddComponent<Plugin>();
            loaded = true;
        }
    }

    public static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.transform.localPosition = localPosition;
        return child;
    }

    // Hip JointStrength and ConfigurableJoint entries 2 and 3 are the hip joints, whose
    // connected bodies hold the knees; each arm hangs two levels under the hip.
    public static Player BuildPlayer(string name, float x, int handCount)
    {
        Player player = new Player();
        GameObject root = new GameObject(name);
        root.AddComponent<PlayerHealth>();
        player.hip = Child(root, "Hip", new Vector3(x, 1f, 0f));
        for (int i = 0; i < 4; i++)
        {
            player.joints.Add(player.hip.AddComponent<JointStrength>());
            ConfigurableJoint joint = player.hip.AddComponent<ConfigurableJoint>();
            if (i >= 2)
            {
                GameObject knee = Child(root, "Knee", new Vector3(x, 0.5f, 0f));
                joint.connectedBody = knee.AddComponent<Rigidbody>();
                player.joints.Add(knee.AddComponent<JointStrength>());
            }
        }
        for (int h = 0; h < handCount; h++)
        {
            float side = h == 0 ? 1f : -1f;
            GameObject part = Child(player.hip, "Spine", new Vector3(0f, 0.3f, 0f));
            part = Child(part, "Chest", new Vector3(0f, 0.3f, 0f));
            Vector3[] offsets = { new Vector3(0.15f * side, 0f, 0f), new Vector3(0.1f * side, 0f, 0f), new Vector3(0f, -0.25f, 0.1f), new Vector3(0f, 0f, 0.25f) };
            foreach (Vector3 offset in offsets)
            {
                part = Child(part, "Arm", offset);
                player.joints.Add(part.AddComponent<JointStrength>());
            }
            player.hands.Add(Child(part, "Hand", new Vector3(0f, 0f, 0.05f)).AddComponent<Hand>());
        }
        GameObject weapon = Child(root, "Weapon", new Vector3(x + 0.3f, 1.35f, 0.6f));
        weapon.layer = LayerMask.NameToLayer("Weapons");
        weapon.AddComponent<Rigidbody>().mass = 2f;
        player.weapon = weapon.AddComponent<Weapon>();
        player.weapon.grabbingHands.AddRange(player.hands);
        return player;
    }

    // What the physics engine reports when a weapon strikes the struck weapon half a metre up
    // its blade.
    public static Collision Contact(Weapon struck, Vector3 impulse)
    {
        return new Collision
        {
            gameObject = struck.gameObject,
            rigidbody = struck.GetComponent<Rigidbody>(),
            contacts = new[] { new ContactPoint { point = struck.transform.position + new Vector3(0f, 0.5f, 0f) } },
            impulse = impulse
        };
    }

    // A sword: its rigidbody, and a blade with its trigger collider and drag point.
    public static Blade BuildBlade()
    {
        GameObject sword = new GameObject("Sword");
        Rigidbody body = sword.AddComponent<Rigidbody>();
        GameObject edge = Child(sword, "Blade", new Vector3(0f, 0.5f, 0f));
        Blade blade = edge.AddComponent<Blade>();
        blade.weaponRigidbody = body;
        blade.stabMultiplier = 1.2f;
        blade.bladeTriggerCollider = edge.AddComponent<Collider>();
        blade.dragPoint = Child(edge, "DragPoint", new Vector3(0f, 0.3f, 0f)).transform;
        return blade;
    }

    // A body part's collider: an organ, a bone (an organ that is also a bone) or flesh.
    public static Collider BuildPart(string name, bool organ, bool bone, bool withRigidbody)
    {
        GameObject part = new GameObject(name);
        part.transform.position = new Vector3(0f, 0.9f, 0.1f);
        BodyPart bodyPart = part.AddComponent<BodyPart>();
        bodyPart.organ = organ;
        bodyPart.bone = bone;
        if (withRigidbody)
        {
            part.AddComponent<Rigidbody>();
        }
        return part.AddComponent<Collider>();
    }

    // A cuttable object that is not a body part.
    public static Collider BuildCuttable()
    {
        Collider crate = new GameObject("Crate").AddComponent<Collider>();
        crate.gameObject.AddComponent<CuttableObject>();
        return crate;
    }

    public static BluntDamageDealer BuildDealer(BluntDamageType kind)
    {
        BluntDamageDealer dealer = new GameObject("Mace").AddComponent<BluntDamageDealer>();
        dealer.bluntDamageType = kind;
        return dealer;
    }
}
