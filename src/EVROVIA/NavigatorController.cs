using UnityEngine;
using UnityEngine.UI;

namespace EVROVIA
{
    /// <summary>
    /// The aiming bar under the launch point. Its value is the cosine of the aim angle: 1 aims
    /// right, 0 straight up, -1 left. A slider (or the host) calls OnValueChanged, OnBeginDrag and
    /// OnEndDrag; the value and the drag state go on to the aiming preview.
    /// </summary>
    public class NavigatorController : MonoBehaviour
    {
        private BallLinePreviewController m_Preview;

        public void Init(BallLinePreviewController preview)
        {
            m_Preview = preview;
        }

        /// <summary>
        /// Back to straight up, the slider too, and not dragging.
        /// </summary>
        public void ResetValue()
        {
            if (m_Preview == null)
            {
                return;
            }
            GetComponent<Slider>().value = 0f;
            m_Preview.SetNavBarValue(0f);
            m_Preview.SetDragNavBar(false);
        }

        public void OnValueChanged(float value)
        {
            if (m_Preview == null)
            {
                return;
            }
            m_Preview.SetNavBarValue(Mathf.Clamp(value, -1f, 1f));
        }

        public void OnBeginDrag()
        {
            if (m_Preview != null)
            {
                m_Preview.SetDragNavBar(true);
            }
        }

        public void OnEndDrag()
        {
            if (m_Preview != null)
            {
                m_Preview.SetDragNavBar(false);
            }
        }
    }
}
