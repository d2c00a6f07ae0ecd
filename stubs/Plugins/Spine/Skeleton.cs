// Stand-in for the Spine runtime (Spine): skeleton, skeleton data, animations, skins, slots and attachments.
// No artwork is loaded: every animation name exists with duration 0, skins are kept by name.
using System.Collections.Generic;

namespace Spine
{
    /// <summary>
    /// The posed skeleton of a component: flip, current skin and slots.
    /// </summary>
    public class Skeleton
    {
        /// <summary>The skeleton data (also reachable as <see cref="Data"/>).</summary>
        public SkeletonData data;

        public bool flipX;

        public Skeleton(SkeletonData data)
        {
            this.data = data;
        }

        public SkeletonData Data
        {
            get { return data; }
        }

        /// <summary>The slots; empty unless a host or test adds some.</summary>
        public ExposedList<Slot> Slots { get; } = new ExposedList<Slot>();

        /// <summary>The current skin, null for none.</summary>
        public Skin Skin { get; set; }

        /// <summary>Sets the current skin; null clears it.</summary>
        public void SetSkin(Skin newSkin)
        {
            Skin = newSkin;
        }

        /// <summary>Sets the skin of that name from the skeleton data.</summary>
        public void SetSkin(string skinName)
        {
            SetSkin(data.FindSkin(skinName));
        }
    }

    /// <summary>
    /// Skeleton data without artwork: any animation or skin name is found (created once per name).
    /// </summary>
    public class SkeletonData
    {
        private readonly Dictionary<string, Animation> animations = new Dictionary<string, Animation>();
        private readonly Dictionary<string, Skin> skins = new Dictionary<string, Skin>();

        /// <summary>Returns the animation of that name (duration 0), null for a null name.</summary>
        public Animation FindAnimation(string animationName)
        {
            if (animationName == null)
            {
                return null;
            }

            Animation animation;
            if (!animations.TryGetValue(animationName, out animation))
            {
                animation = new Animation(animationName, 0f);
                animations.Add(animationName, animation);
            }

            return animation;
        }

        /// <summary>Returns the (initially empty) skin of that name, the same instance each time; null for a null name.</summary>
        public Skin FindSkin(string skinName)
        {
            if (skinName == null)
            {
                return null;
            }

            Skin skin;
            if (!skins.TryGetValue(skinName, out skin))
            {
                skin = new Skin(skinName);
                skins.Add(skinName, skin);
            }

            return skin;
        }
    }

    /// <summary>A named animation; blank artwork gives every animation duration 0.</summary>
    public class Animation
    {
        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        public string Name { get; }

        public float Duration { get; set; }
    }

    /// <summary>A named set of attachments keyed by slot index and attachment name.</summary>
    public class Skin
    {
        public Skin(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public Dictionary<AttachmentKeyTuple, Attachment> Attachments { get; } = new Dictionary<AttachmentKeyTuple, Attachment>();

        /// <summary>Returns the attachment for that slot and name, or null.</summary>
        public Attachment GetAttachment(int slotIndex, string name)
        {
            Attachment attachment;
            Attachments.TryGetValue(new AttachmentKeyTuple(slotIndex, name), out attachment);
            return attachment;
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>Key of <see cref="Attachments"/>: slot index and attachment name.</summary>
        public struct AttachmentKeyTuple : System.IEquatable<AttachmentKeyTuple>
        {
            public readonly int slotIndex;
            public readonly string name;

            public AttachmentKeyTuple(int slotIndex, string name)
            {
                this.slotIndex = slotIndex;
                this.name = name;
            }

            public bool Equals(AttachmentKeyTuple other)
            {
                return slotIndex == other.slotIndex && name == other.name;
            }

            public override bool Equals(object obj)
            {
                return obj is AttachmentKeyTuple && Equals((AttachmentKeyTuple)obj);
            }

            public override int GetHashCode()
            {
                return slotIndex * 397 ^ (name == null ? 0 : name.GetHashCode());
            }
        }
    }

    /// <summary>Something a slot shows (a region or mesh in the artwork); here only a name.</summary>
    public class Attachment
    {
        public Attachment(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>Setup data of a slot: its name and the attachment it shows in the setup pose.</summary>
    public class SlotData
    {
        public string name;
        public string attachmentName;

        public SlotData(string name, string attachmentName = null)
        {
            this.name = name;
            this.attachmentName = attachmentName;
        }
    }

    /// <summary>A slot of the skeleton and the attachment it currently shows.</summary>
    public class Slot
    {
        public SlotData data;

        public Slot(SlotData data)
        {
            this.data = data;
        }

        public Attachment Attachment { get; set; }
    }
}
