/*
 * Shows a panel of seven counts from an IapItem, each written as "X n" into a Text label. Show
 * resolves the labels on first use, activates the panel and fills them, and Hide deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;

public class EffectPack : MonoBehaviour
{
    Text m_Ruby;
    Text m_Lightning;
    Text m_RaiseDam;
    Text m_Multi;

    Text m_RemoveLine;

    Text m_Destroyer;

    Text m_Undo;

    bool m_IsInit;

    /// <summary>
    /// Runs its lookups once, on the first Show call, because m_IsInit is set before them.
    /// </summary>
    private void Init()
    {
        if(m_IsInit){
            return;
        }
        m_IsInit = true;
        // Each label is the second child of the panel child at that index, so reordering the
        // hierarchy changes which count lands where.
        m_Ruby = transform.GetChild(0).GetChild(1).GetComponent<Text>();
        m_Destroyer = transform.GetChild(1).GetChild(1).GetComponent<Text>();
        m_RaiseDam = transform.GetChild(2).GetChild(1).GetComponent<Text>();
        m_RemoveLine = transform.GetChild(3).GetChild(1).GetComponent<Text>();
        m_Lightning = transform.GetChild(4).GetChild(1).GetComponent<Text>();
        m_Multi = transform.GetChild(5).GetChild(1).GetComponent<Text>();
        m_Undo = transform.GetChild(6).GetChild(1).GetComponent<Text>();
    }
    public void Show(IapItem item){
        Init();
        this.gameObject.SetActive(true);
        m_Ruby.text = "X " + item.Ruby;
        // OneBall fills the label under child 1, so an OneBall of 3 shows "X 3" there.
        m_Destroyer.text = "X " + item.OneBall;
        m_RaiseDam.text = "X " + item.RaiseDam;
        m_RemoveLine.text = "X " + item.OneCol;
        m_Lightning.text = "X " + item.Lightning;
        m_Multi.text = "X " + item.Multi;
        m_Undo.text = "X " + item.Undo;
    }

    public void Hide(){
        this.gameObject.SetActive(false);
    }
}
