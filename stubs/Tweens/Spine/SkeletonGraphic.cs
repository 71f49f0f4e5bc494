// Stand-in for the skeletal-animation runtime's UI graphic (Spine.Unity.SkeletonGraphic): a UI
// graphic holding an animation state; nothing is drawn. Lives in the tween stand-in's assembly
// (DOTween) to keep the plug-in stand-ins together.
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonGraphic : MaskableGraphic
    {
        Spine.AnimationState m_State = new Spine.AnimationState();

        public Spine.AnimationState AnimationState
        {
            get { return m_State; }
        }

        /// <summary>Builds the skeleton; overwrite starts over with a fresh animation state.</summary>
        public void Initialize(bool overwrite)
        {
            if (overwrite)
            {
                m_State = new Spine.AnimationState();
            }
        }
    }
}
