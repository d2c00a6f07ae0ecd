// Stand-in for the Spine runtime (Spine.Unity): the skeleton component drawn on a UI canvas.
// No rendering; its Update advances the animation state (only while enabled and active).
using UnityEngine;

namespace Spine.Unity
{
    /// <summary>
    /// A skeleton shown in the UI. The starting animation (<c>startingAnimation</c>, <c>startingLoop</c>)
    /// is set on track 0 in Awake; each Update advances the state by the scaled frame time.
    /// </summary>
    public class SkeletonGraphic : MonoBehaviour
    {
        public string startingAnimation;

        public bool startingLoop;

        /// <summary>Speed factor of the whole skeleton.</summary>
        public float timeScale = 1f;

        [System.NonSerialized]
        private Skeleton skeleton;

        [System.NonSerialized]
        private Spine.AnimationState state;

        public SkeletonGraphic()
        {
            skeleton = new Skeleton(new SkeletonData());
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
            if (!string.IsNullOrEmpty(startingAnimation))
            {
                state.SetAnimation(0, startingAnimation, startingLoop);
            }
        }

        private void Update()
        {
            state.Update(Time.deltaTime * timeScale);
        }
    }
}
