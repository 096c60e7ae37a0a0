// Stand-in for the Spine runtime (spine-csharp): SkeletonData, Skeleton, Skin, Bone, Slot and Animation.
// The data is placeholder data built from a SkeletonDataAsset's name lists (no .json/.atlas is read);
// a skeleton keeps its skin, bone rotations, slot colours and attachment names, and nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class SkeletonData
    {
        public string Name;
        public readonly List<string> SkinNames = new List<string>();
        public readonly List<string> BoneNames = new List<string>();
        public readonly List<string> SlotNames = new List<string>();
        public readonly List<Animation> Animations = new List<Animation>();

        public Animation FindAnimation(string animationName)
        {
            if (animationName == null)
            {
                throw new ArgumentNullException("animationName", "animationName cannot be null.");
            }
            foreach (Animation animation in Animations)
            {
                if (animation.Name == animationName)
                {
                    return animation;
                }
            }
            return null;
        }
    }

    public class Animation
    {
        public string Name { get; private set; }
        public float Duration { get; set; }

        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public class Skin
    {
        public string Name { get; private set; }

        public Skin(string name)
        {
            Name = name;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public class Bone
    {
        public string Name { get; private set; }
        public float rotation;

        public Bone(string name)
        {
            Name = name;
        }

        public void SetToSetupPose()
        {
            rotation = 0f;
        }
    }

    public class Slot
    {
        public string Name { get; private set; }
        public float r = 1f, g = 1f, b = 1f, a = 1f;

        /// <summary>The name of the attachment shown (null: the setup pose's attachment).</summary>
        public string AttachmentName { get; internal set; }

        public Slot(string name)
        {
            Name = name;
        }

        public void SetColor(Color color)
        {
            r = color.r;
            g = color.g;
            b = color.b;
            a = color.a;
        }

        public Color GetColor()
        {
            return new Color(r, g, b, a);
        }

        public void SetToSetupPose()
        {
            r = g = b = a = 1f;
            AttachmentName = null;
        }
    }

    public class Skeleton
    {
        private readonly SkeletonData _data;
        private readonly List<Bone> _bones = new List<Bone>();
        private readonly List<Slot> _slots = new List<Slot>();

        public Skeleton(SkeletonData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data", "data cannot be null.");
            }
            _data = data;
            foreach (string boneName in data.BoneNames)
            {
                _bones.Add(new Bone(boneName));
            }
            foreach (string slotName in data.SlotNames)
            {
                _slots.Add(new Slot(slotName));
            }
        }

        public SkeletonData Data { get { return _data; } }

        /// <summary>The skin set last (null until SetSkin).</summary>
        public Skin Skin { get; private set; }

        /// <summary>
        /// Takes the named skin. A name the placeholder data does not list is accepted too (the placeholder
        /// data may not list every skin the game names); it is kept as the Skin's name.
        /// </summary>
        public void SetSkin(string skinName)
        {
            if (skinName == null)
            {
                throw new ArgumentNullException("skinName", "skinName cannot be null.");
            }
            Skin = new Skin(skinName);
        }

        /// <summary>Null when the data has no bone of that name.</summary>
        public Bone FindBone(string boneName)
        {
            if (boneName == null)
            {
                throw new ArgumentNullException("boneName", "boneName cannot be null.");
            }
            foreach (Bone bone in _bones)
            {
                if (bone.Name == boneName)
                {
                    return bone;
                }
            }
            return null;
        }

        /// <summary>Null when the data has no slot of that name.</summary>
        public Slot FindSlot(string slotName)
        {
            if (slotName == null)
            {
                throw new ArgumentNullException("slotName", "slotName cannot be null.");
            }
            foreach (Slot slot in _slots)
            {
                if (slot.Name == slotName)
                {
                    return slot;
                }
            }
            return null;
        }

        /// <summary>Shows the named attachment in the slot. As in Spine, an unknown slot throws.</summary>
        public void SetAttachment(string slotName, string attachmentName)
        {
            Slot slot = FindSlot(slotName);
            if (slot == null)
            {
                throw new Exception("Slot not found: " + slotName);
            }
            slot.AttachmentName = attachmentName;
        }

        public void SetToSetupPose()
        {
            foreach (Bone bone in _bones)
            {
                bone.SetToSetupPose();
            }
            foreach (Slot slot in _slots)
            {
                slot.SetToSetupPose();
            }
        }
    }
}
