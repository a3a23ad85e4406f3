/*
 * Plays queued kill notices one at a time. Callers add KillNoteData to killers; Update takes the
 * oldest when nothing is playing, and PlayKillNote fills in the heads, note and colour, then runs
 * a DOTween sequence. The sequence's last callback hides the parts, zeroes their scales, clears
 * isShowing and deactivates the object once the queue is empty. Update only runs while the object
 * is active, so whoever queues a note must also activate it.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class KillNote : MonoBehaviour
{
	/// <summary>
	/// Keyed by colour index 0 to 3; SetColor with any other byte throws KeyNotFoundException from
	/// the dictionary indexer.
	/// </summary>
	public static Dictionary<byte, Color> bgColor;

    public List<KillNoteData> killers = new List<KillNoteData>();
    private bool isShowing;
	
	static KillNote()
	{
		bgColor = new Dictionary<byte, Color>();
		bgColor.Add(0, new Color(0.19607843f, 0.8235294f, 1));
		bgColor.Add(1, new Color(0.5803922f, 0.80784315f, 0.28627452f));
		bgColor.Add(2, new Color(0.75686276f, 0.17254902f, 0.8352941f));
		bgColor.Add(3, new Color(0.9882353f, 0.34509805f, 0.25490198f));
	}
	
    // Use this for initialization
    void Start()
    {

    }
	
    // Update is called once per frame
    void Update()
    {
        // First-in, first-out: the oldest queued note plays first.
        if (!isShowing && killers.Count > 0)
        {
            isShowing = true;
            PlayKillNote(killers[0]);
            killers.RemoveAt(0);
        }
    }

    public void SetKillNote(string killer, string dead, string note)
    {
        transform.Find("killer").GetComponent<UISprite>().spriteName = killer;
        transform.Find("dead").GetComponent<UISprite>().spriteName = dead;
        transform.Find("note").GetComponent<UILabel>().text = note;
    }

    public void SetColor(byte color)
    {
        transform.Find("bg/left").GetComponent<UISprite>().color = bgColor[color];
        transform.Find("bg/right").GetComponent<UISprite>().color = bgColor[color];
    }

    public class KillNoteData
    {
        public string killerHead;
        public string deadHead;
        public string note;
        public byte color;
    }

    private void PlayKillNote(KillNoteData data)
    {
        SetKillNote(data.killerHead, data.deadHead, data.note);
        SetColor(data.color);

        // The light punches for 0.2 s, the background grows over 0.3 s and then reveals the parts,
        // and the seal's 1 s elastic scale runs alongside the 1.5 s hold.
        DOTween.Sequence()
            .Append(transform.Find("light").DOPunchScale(Vector3.one, 0.2f, 10, 1))
            .Append(transform.Find("bg").DOScale(Vector3.one, 0.3f)
                .OnComplete(delegate()
                {
                    transform.Find("killer").gameObject.SetActive(true);
                    transform.Find("dead").gameObject.SetActive(true);
                    transform.Find("note").gameObject.SetActive(true);
                    transform.Find("seal").gameObject.SetActive(true);
                }))
            .AppendInterval(1.5f)
            .Join(transform.Find("seal").DOScale(Vector3.one, 1).SetEase(Ease.InOutElastic))
            .AppendCallback(delegate()
            {
                // Returning the seal to scale 2 and the background and light to zero lets the next
                // note animate from the same starting state.
                transform.Find("seal").localScale = Vector3.one * 2;
                transform.Find("killer").gameObject.SetActive(false);
                transform.Find("dead").gameObject.SetActive(false);
                transform.Find("note").gameObject.SetActive(false);
                transform.Find("seal").gameObject.SetActive(false);
                transform.Find("bg").localScale = Vector3.zero;
                transform.Find("light").localScale = Vector3.zero;
                // Clearing the flag lets Update start the next queued note on a later frame.
                isShowing = false;
                if (killers.Count == 0)
                {
                    gameObject.SetActive(false);
                }
            });
    }
}
