// Stand-in for the Spine runtime (Spine.Unity): the skeleton animation component of world objects.
// No rendering; its Update advances the animation state (only while enabled and active).
using UnityEngine;

namespace Spine.Unity
{
    /// <summary>
    /// A skeleton shown in the world. The starting animation (<c>_animationName</c>, <c>loop</c>) is
    /// set on track 0 in Awake; each Update advances the state by the scaled frame time.
    /// </summary>
    public class SkeletonAnimation : MonoBehaviour
    {
        [SerializeField]
        private string _animationName;

        /// <summary>Whether the starting animation loops.</summary>
        public bool loop;

        /// <summary>Speed factor of the whole skeleton.</summary>
        public float timeScale = 1f;

        /// <summary>The animation state (the same object as <see cref="AnimationState"/>).</summary>
        [System.NonSerialized]
        public Spine.AnimationState state;

        [System.NonSerialized]
        private Skeleton skeleton;

        /// <summary>The skeleton starts dressed in its data's "default" skin, the base outfit that skins are layered on.</summary>
        public SkeletonAnimation()
        {
            skeleton = new Skeleton(new SkeletonData());
            skeleton.SetSkin("default");
            state = new Spine.AnimationState(skeleton.data);
        }

        public Spine.AnimationState AnimationState
        {
            get { return state; }
        }

        public Skeleton Skeleton
        {
            get { return skeleton; }
        }

        private void Awake()
        {
            if (!string.IsNullOrEmpty(_animationName))
            {
                state.SetAnimation(0, _animationName, loop);
            }
        }

        private void Update()
        {
            state.Update(Time.deltaTime * timeScale);
        }
    }
}
