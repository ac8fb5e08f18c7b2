/*
 * Maps a fixed set of named bones under a serialized root transform to an enum. The lookup is
 * built lazily on first access, and later queries are answered from that cached dictionary.
 */
using System.Collections.Generic;
using UnityEngine;


// This class finds bone transforms in an object's hierarchy by their names.

public class BoneLookup : MonoBehaviour {
    public enum Bone {
        Head,
        Neck,
        Pelvis,
        Foot_Left,
        Toe_Left,
        Foot_Right,
        Toe_Right,
    }

    /// <summary>
    /// Keys must match Transform names exactly. Any child whose name is not listed here is ignored.
    /// </summary>
    private static readonly Dictionary<string, Bone> boneNames = new Dictionary<string, Bone>() {
        { "Bip001 Head", Bone.Head },
        { "Bip001 Neck", Bone.Neck },
        { "Bip001 Pelvis", Bone.Pelvis },
        { "Bip001 L Foot", Bone.Foot_Left },
        { "Bip001 L Toe0", Bone.Toe_Left },
        { "Bip001 R Foot", Bone.Foot_Right },
        { "Bip001 R Toe0", Bone.Toe_Right },
    };

    [SerializeField]
    private Transform root;

    public Transform Root {
        get { return root; }
    }

    private Dictionary<Bone, Transform> _boneLookup;
    /// <summary>
    /// Built once, on first read, so bones added or renamed afterwards are never seen, and root
    /// must be assigned by then. GetComponentsInChildren includes root itself. Two transforms with
    /// the same listed name would make Add throw on the duplicate key.
    /// </summary>
    private Dictionary<Bone, Transform> boneLookup {
        get {
            if (_boneLookup == null) {
                _boneLookup = new Dictionary<Bone, Transform>();

                // Find all bones below the root by name
                foreach (var trans in root.GetComponentsInChildren<Transform>()) {
                    if (boneNames.ContainsKey(trans.name)) {
                        _boneLookup.Add(boneNames[trans.name], trans);
                    }
                }
            }

            return _boneLookup;
        }
    }

    /// <summary>
    /// Returns null for any bone whose name was not found under the root.
    /// </summary>
    public Transform GetBone(Bone bone) {
        return boneLookup.ContainsKey(bone) ? boneLookup[bone] : null;
    }
}
