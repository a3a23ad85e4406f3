/*
 * Refreshes each skill row's level marks and upgrade-button color, shows the unspent-point count,
 * and plays a sequence built once that slides the panel and tilts the rows; with no points left it
 * hides the count and reverses the sequence.
 */
using UnityEngine;
using DG.Tweening;

public class SkillPointManager : MonoBehaviour {

	/// <summary>
	/// Auto-kill is turned off so the sequence survives to be replayed or reversed.
	/// </summary>
	Sequence show;
	public UILabel points;
	int InitPosX;
	public int SkillLevel_Max=7;

	// Use this for initialization
	void Start () {
		InitPosX=(int)transform.localPosition.x;
	}
	
	public void ClosePoint(){
		if(show!=null){
			show.PlayBackwards ();
		}
	}
	public void ShowSkillUpgrade(byte[] skilllevels,short unusedPoint)
	{
		for (int i = 0; i < skilllevels.Length; i++) {
			for (int j = 1; j < SkillLevel_Max+1; j++) {
				GameObject levelMark = transform.Find (i + "/" + j).gameObject;
				if (j <= skilllevels [i]) {
					levelMark.SetActive (true);
				} else {
					levelMark.SetActive (false);
				}
			}
			// Index 8 marks a button when there are no points to spend or the skill is maxed;
			// otherwise row i uses color i.
			if(unusedPoint==0||skilllevels[i]==SkillLevel_Max){
				transform.Find(i+"/add").GetComponent<UISprite>().color=TInGamePanel.pointColor[8];
			}else if(skilllevels[i]<SkillLevel_Max){
				transform.Find(i+"/add").GetComponent<UISprite>().color=TInGamePanel.pointColor[i];
			}
		}

		if(unusedPoint==0){
			points.gameObject.SetActive(false);
			ClosePoint();
			return;
		}else{
			points.gameObject.SetActive(true);
			points.text=string.Format("x {0}",unusedPoint);
		}
	
		if(show==null)
		{
			var delay = 0.4f;
			var move = 1.5f;
			show = DOTween.Sequence().SetAutoKill(false);
			show.InsertCallback(0,()=>{gameObject.SetActive(false);});
			show.InsertCallback(0.1f,()=>{gameObject.SetActive(unusedPoint>0);});
			show.AppendInterval(move);
			show.Append(transform.DOLocalMoveX(-620f,delay).SetEase(Ease.OutCirc));
			int angle = 12;
			int step = 3;
			for(int i=skilllevels.Length-1;i>0;i--)
			{

				// With four rows, row 3 tilts to 3 degrees at 1.9 s and row 1 to 9 degrees at 2.1
				// s; row 0 never turns.
				show.Insert((skilllevels.Length-1-i)*0.1f+delay+move,transform.Find(i+"").DOLocalRotate(new Vector3(0,0,angle-i*step),0.3f).SetEase(Ease.InOutBack));
			}
		}
		show.PlayForward();

	}
}
