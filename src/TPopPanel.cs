/*
 * Confirm dialog: each enable finds the bg child and tweens it in to y 175. Confirm runs the
 * stored action; when close is set it clears the action, resets bg to y 750 and hides the panel.
 */
using UnityEngine;
using DG.Tweening;

public class TPopPanel : MonoBehaviour
{
    public UIButton m_BtnSure;
    public UILabel m_LblDesc;
    public System.Action nextAction;
    private Transform notePanel;
    private bool confirmClose = true;
    public void SetPopDesc(string desc ,bool close)
    {
        m_LblDesc.text = desc;
        confirmClose = close;
    }
    private static Vector3 initpos = new Vector3(0, 750, 0);
    public void Confirm()
    {
        if (nextAction != null)
        {
            nextAction();
            // With close off, the action is kept and runs again on the next Confirm.
            if(confirmClose)
                nextAction = null;

        }
        if (confirmClose)
        {

            notePanel.localPosition = initpos;
            gameObject.SetActive(!confirmClose);
        }
    }

    public void SetAction(System.Action e) {
        nextAction = e;
    }
    

    void OnEnable()
    {
        notePanel = transform.Find("bg");
        notePanel.DOLocalMoveY(175, 0.8f).SetEase(DG.Tweening.Ease.OutBack);
    }
}
