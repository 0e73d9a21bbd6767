/*
 * Shows one reward entry, an icon picked by reward type and an "X n" amount label, and hides it by
 * deactivating the GameObject. Show runs a one-time lookup of the icon and label on the children
 * before writing to them; Hide needs no lookup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EVROVIA
{
    public class EffectReward : MonoBehaviour
    {
        [SerializeField] Sprite m_Ruby;
        [SerializeField] Sprite m_Lightning;
        [SerializeField] Sprite m_RaiseDam;
        [SerializeField] Sprite m_Multi;
        [SerializeField] Sprite m_RemoveLine;
        [SerializeField] Sprite m_Destroyer;
        [SerializeField] Sprite m_Undo;

        Image m_Icon;
        Text m_Amount;
        bool m_IsInit;
        /// <summary>
        /// Guarded by m_IsInit so the lookups run once; the icon must be child 0 and the label
        /// child 1.
        /// </summary>
        void Init()
        {
            if (m_IsInit){
                return;
            }
            m_IsInit = true;
            m_Icon = transform.GetChild(0).GetComponent<Image>();
            m_Amount = transform.GetChild(1).GetComponent<Text>();
        }

        public void Show(RewardType type, int amount)
        {
            Init();
            gameObject.SetActive(true);
            // For example, amount 3 displays "X 3".
            m_Amount.text = "X " + amount;
            m_Icon.sprite = GetRewardIcByType(type);
        }

        Sprite GetRewardIcByType(RewardType type)
        {
            switch (type){
                case RewardType.Ruby:
                    return m_Ruby;
                case RewardType.Lightning:
                    return m_Lightning;
                case RewardType.RaiseDam:
                    return m_RaiseDam;
                case RewardType.Multi:
                    return m_Multi;
                // RemoveCol uses the m_RemoveLine sprite.
                case RewardType.RemoveCol:
                    return m_RemoveLine;
                case RewardType.Destroyer:
                    return m_Destroyer;
                case RewardType.Undo:
                    return m_Undo;
            }

            // Any type without a case above falls back to the ruby sprite.
            return m_Ruby;            
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
