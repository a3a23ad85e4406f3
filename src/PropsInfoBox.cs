/*
 * Shows item details in a popup. ShowBox fills panel 0 with an article's icon and description.
 * ShowEquipment also fills panel 1 for a comparison piece, enlarges the layout and lists up to
 * five property lines per piece. CloseBox restores the compact layout and blanks those lines.
 * OnClick closes the popup and forwards the click to the slot or menu button under the pointer.
 */
using UnityEngine;

public class PropsInfoBox : MonoBehaviour
{
    [SerializeField]
    private UISprite[] m_icon;
    [SerializeField]
    private UILabel[] m_describeTxt;
    [SerializeField]
    private UISprite[] m_bgBoxSprites;
    [SerializeField]
    private UILabel[] artLables;
    [SerializeField]
    private UILabel[] artLables2;
    [SerializeField]
    private GameObject m_otherBox;
    public void ShowBox(Article pInfo)
    {
        if (!gameObject.activeSelf)
            gameObject.SetActive(true);
        m_icon[0].spriteName = pInfo.Icon + string.Empty;
        m_icon[0].MakePixelPerfect();
        m_describeTxt[0].text = pInfo.Description;
    }

    public void ShowEquipment(Equipment leftInfo, Equipment rightInfo)
    {
        bool hasRight = rightInfo != null;
        if (hasRight)
        {
            m_otherBox.SetActive(true);
            m_icon[1].spriteName = rightInfo.Icon + string.Empty;
            m_icon[1].MakePixelPerfect();
            m_describeTxt[1].text = rightInfo.Description;
        }
        ShowBox(leftInfo);
        int length = m_bgBoxSprites.Length;
        for (int i = 0; i < length; i++)
        {
            // The equipment layout uses 400-high backgrounds and lowers descriptions from y -40 to
            // -70, which CloseBox reverses.
            m_bgBoxSprites[i].height = 400; 
        }
        length = m_describeTxt.Length;
        for (int i = 0; i < length; i++)
        {
            m_describeTxt[i].transform.localPosition = new Vector3(-160, -70, 0); 
        }


        length = leftInfo.Strategies.Length;
        // At most five lines per piece, matching the five labels CloseBox clears. Each line shows
        // the property name, then an NGUI color tag and the first value.
        length = length > 5 ? 5 : length;
        for (int i = 0; i < length; i++)
        {
            artLables[i].text = ImprovementStrategy.propertyNames[leftInfo.Strategies[i].PropertyId] + " : [33CC00]" + leftInfo.Strategies[i].Values[0];
        }
        if (hasRight)
        {
            length = rightInfo.Strategies.Length;
            length = length > 5 ? 5 : length;
            for (int i = 0; i < length; i++)
            {
                artLables2[i].text = ImprovementStrategy.propertyNames[rightInfo.Strategies[i].PropertyId] + " : [33CC00]" + rightInfo.Strategies[i].Values[0];
            }
        }
    }

    public void CloseBox()
    {
        gameObject.SetActive(false);
        m_otherBox.SetActive(false);
        int length = m_bgBoxSprites.Length;
        for (int i = 0; i < length; i++)
        {
            m_bgBoxSprites[i].height = 330;
        }
        for (int i = 0; i < m_describeTxt.Length; i++)
        {
            m_describeTxt[i].transform.localPosition = new Vector3(-160, -40, 0);
        }
        // Both label arrays need at least five entries.
        for (int i = 0; i < 5; i++)
        {
            artLables[i].text = string.Empty;
            artLables2[i].text = string.Empty;
        }
    }
    public void OnClick()
    {
        CloseBox();
        // Casts a ray from the UI camera at the mouse position. A hit object named with "item" or
        // "menu" gets its click handler run, so one tap both closes the popup and acts on the slot
        // or button.
        Ray ray = UICamera.mainCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            GameObject hitObject = hit.collider.gameObject;
            string name = hitObject.name;
            if (name.Contains("item") || name.Contains("menu"))
            {
                UIEventListener eventListener = hitObject.GetComponent<UIEventListener>();
                if (eventListener != null && eventListener.onClick != null)
                {
                    eventListener.onClick(hitObject);
                }
            }
        }
    }
}
