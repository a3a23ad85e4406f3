/*
 * Holds one inventory slot's item id, its index in the page list and a count mirrored into a
 * label.
 */
using UnityEngine;

public class PackgeItem : MonoBehaviour
{
    public UISprite m_backgroundSprite;
    public UISprite m_foregroundSprite;
    [SerializeField]
    private UILabel m_uilabel;
    private int m_num = 0;
    public int Num
    {
        get
        {
            return m_num;
        }
        set
        {
            // Counts below zero are stored as 0, and the label hides while the count is 0.
            if (value <= 0)
            {
                value = 0;
            }
            m_uilabel.text = value + string.Empty;
            m_uilabel.gameObject.SetActive(value > 0);
            m_num = value;
        }
    }
    public int m_id = -1;
    public int m_serialId = -1;
}
