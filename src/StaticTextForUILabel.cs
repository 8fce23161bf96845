/*
 * Sets the sibling UILabel's text once, at Start, from the system text entry m_textID; calling Set
 * after Start does not update it.
 */
using UnityEngine;
using Wizard;

public class StaticTextForUILabel : MonoBehaviour
{
    [SerializeField]
    private string m_textID = "";

    private void Start()
    {
        UILabel label = GetComponent<UILabel>();
        if ((bool)label)
        {
            label.text = Data.SystemText.Get(m_textID);
        }
    }

    public void Set(string id, string memo)
    {
        m_textID = id;
    }
}
