/*
 * Runs a hero-pick screen. On enable it starts matching, hides the per-player slots, lays out a
 * two-column grid of career heads plus one trailing random head, and spawns a stage object.
 * Clicking a head highlights it, shows that career's model and skill icons, and updates the
 * confirm button, which sends a select request with summoner skill 0. When ShowAnyPlayerChooseHero
 * reports the local player's pick, the panel locks the choice, slides the heads away for a
 * summoner-skill list, and resends the request with the chosen skill index. OnDisable returns the
 * model to the pool and destroys the stage and the generated entries.
 */
using UnityEngine;
using DG.Tweening;

public class TSelectHeroPanel : MonoBehaviour {

    /// <summary>
    /// Path prefix for Find; SELECT_HERO_SCROLL + "heads/" + id only resolves because ShowHeroHead
    /// names each head by its index.
    /// </summary>
    public const string SELECT_HERO_SCROLL = "heroZone/scroll/";
    public GameObject heroHeadPrefab;
    public GameObject summonSkillPrefab;
    /// <summary>
    /// Indexed directly by campPos in ShowAnyPlayerChooseHero, so campPos must be below its length.
    /// </summary>
    public GameObject[] selectedPrefab;
    public GameObject heroStage;
    public UIButton m_btnSelectHero;

    public const string SELECT_HERO_NAME = "nameZone/";
    /// <summary>
    /// One flag per head; the last entry is the random head and is set true, and a hero's entry
    /// turns false once any player picks it.
    /// </summary>
    private bool[] availHero;
    private GameObject stage;
    private GameObject hero;
    private bool AddBot;
    private Transform currentSelectedHero;
    /// <summary>
    /// Set once the local player's pick is reported; after that DecideHero sends nothing and
    /// ClickHeroHead leaves the button alone, until ResetTSelectHeroPanel clears it.
    /// </summary>
    private bool selectedHero;
    private Transform currentSummonSkill;

    private int tenSec = 10;

    public void ShowHeroHead()
    {
        Career[] list = CareerManage.instance.Careers;
        int ox = 20;
        int oy = -20;
        // One head per career plus one extra for the random choice.
        int total = list.Length + 1;
        availHero = new bool[total];
        UIWidget heads = transform.Find("heroZone/scroll/heads").GetComponent<UIWidget>();
        heads.gameObject.SetActive(true);
        transform.Find("heroZone/scroll/skills").gameObject.SetActive(false);
        heads.transform.localPosition = Vector3.zero;
        // For example, 7 heads give 7/2 + 7%2 = 4 rows, so 4*140+20 = 580.
        int height = (total / 2 + total % 2) * 140 + 20;    //140带边框的头像 ，20第一行上方的边框
        heads.SetDimensions(300, height);
        for (int i = 0; i < total; i++)
        {
            GameObject go = NGUITools.AddChild(transform.Find("heroZone/scroll/heads").gameObject, heroHeadPrefab);
            UIEventListener.Get(go).onClick = this.ClickHeroHead;
            go.transform.Find("select").gameObject.SetActive(false);
            // Column is i%2 and row is i/2; for example, i = 3 gives (20+140, -20-140) = (160,
            // -160).
            go.transform.localPosition = new Vector3(ox + i % 2 * 140, oy - i / 2 * 140, 0f);
            // The index is stored as the name and parsed back by ClickHeroHead, DecideHero and
            // SelectSummonSkill.
            go.name = i.ToString();
            // Badge precedence is FREE, then COMMING, then lock for an unavailable career; at most
            // one badge is turned on.
            if (i < total - 1)
            {
                go.GetComponent<UISprite>().spriteName = list[i].Key;
                availHero[i] = list[i].IsAvailable;
                //status
                if (list[i].Status == Career.FREE)
                {
                    go.transform.Find("free").gameObject.SetActive(true);
                }
                else if (list[i].Status == Career.COMMING)
                {
                    go.transform.Find("come").gameObject.SetActive(true);
                }
                else if (!list[i].IsAvailable)
                {
                    go.transform.Find("lock").gameObject.SetActive(true);
                }
            }
            else
            {
                availHero[i] = true;
                go.GetComponent<UISprite>().spriteName = "random";
            }
        }
        stage = Instantiate(heroStage) as GameObject;
        Vector3 pos = stage.transform.Find("stage").localPosition;
        // Centres the stage point horizontally and keeps its y and z.
        stage.transform.Find("stage").localPosition = new Vector3(0f, pos.y, pos.z);

    }
    void ShowHeroOnStage(Career c)
    {
        // Any previous model goes back to the pool before a new one is created; its parent is
        // reset to the pool first.
        if (hero != null && hero.activeInHierarchy)
        {
            hero.transform.parent = ResourceManager.m_instance.m_GamePool.transform;
            ResourceManager.m_instance.m_GamePool.Despawn(hero.transform);

        }
        // c is null for the random head, and upcoming careers get no model, so in both cases the
        // stage is left empty.
        if (c != null && c.Status != Career.COMMING)
        {
            hero = MappingManage.Create("MappingAsset/Play/" + c.Key, true);
            hero.transform.position = stage.transform.Find("stage").position;
            hero.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
            // Parenting after placement keeps the model at the stage point's world position.
            hero.transform.parent = stage.transform.Find("stage");
            hero.GetComponent<CharacterAnimation>().PlayDance();
        }
    }
    public void ShowAnyPlayerChooseHero(short heroID, byte campPos, string loname, sbyte summonSkillID)
    {
        GameObject slot = selectedPrefab[campPos];
        // The slot is filled only on the first report for that camp position; later reports update
        // only the skill icon, and a negative skill id shows "s0".
        if (!slot.activeInHierarchy)
        {
            slot.SetActive(true);
            slot.GetComponent<UISprite>().spriteName = CareerManage.instance.Careers[heroID].Key;
            UILabel nameLb = slot.transform.Find("name").GetComponent<UILabel>();

            //玩家名字颜色
            string nameColor = loname == DataEnvironment.m_instance.Summoner.LOLName ? "[00ff00]" : "[00bbf6]";

            nameLb.text = string.Format("{0}{1}[-]", nameColor, loname);
        }
        slot.transform.Find("skill").GetComponent<UISprite>().spriteName = (summonSkillID >= 0) ? string.Format("s{0}", summonSkillID) : "s0";
        // Marks the hero as taken so ClickHeroHead no longer offers the button for it.
        availHero[heroID] = false;
        // On the first report for the local player, that head is clicked in code (selectedHero is
        // already true, so the button is not touched), then the summoner-skill list is brought in.
        if (!(selectedHero) && loname == DataEnvironment.m_instance.Summoner.LOLName)
        {
            selectedHero = true;
            ClickHeroHead(transform.Find(SELECT_HERO_SCROLL + "heads/" + heroID.ToString()).gameObject);
            ShowSummonSkill();
        }
    }

    private void ClickHeroHead(GameObject head)
    {
        // Re-clicking the selected head is ignored, which also skips the button punch.
        if (currentSelectedHero == head.transform)
        {
            return;
        }
        int i = int.Parse(head.name);
        if (currentSelectedHero != null)
        {
            currentSelectedHero.Find("select").gameObject.SetActive(false);
        }
        head.transform.Find("select").gameObject.SetActive(true);
        currentSelectedHero = head.transform;
        Career c = null;
        bool isRandom = false;
        if (i < CareerManage.instance.Careers.Length)
        {
            c = CareerManage.instance.Careers[i];
        }
        else
        {
            isRandom = true;
        }
        ShowHeroOnStage(c);
        // c is non-null here whenever isRandom is false, so c.Status is only read for a real career.
        if (isRandom || c.Status != Career.COMMING)
        {
            if (!isRandom)
            {
                transform.Find(SELECT_HERO_NAME).gameObject.SetActive(true);
                transform.Find("nameZone/heroName").GetComponent<UILabel>().text = c.Name;
                transform.Find("nameZone/heroTitle").GetComponent<UILabel>().text = c.Title;
                for (int j = 0; j < 5; j++)
                {
                    // Icons are named by head index and slot; for example, head 2, slot 4 gives
                    // "skillIcon2_4".
                    transform.Find("nameZone/skills/" + j.ToString()).GetComponent<UISprite>().spriteName = string.Format("skillIcon{0}_{1}", int.Parse(head.name), j);
                }
            }
            else
            {
                transform.Find(SELECT_HERO_NAME).gameObject.SetActive(false);
            }

            if (!selectedHero)
            {
                // A visible button on an allowed pick gets a punch; any running punch is killed by
                // id and the rotation reset, so repeated clicks don't stack rotation.
                if ((m_btnSelectHero.isActiveAndEnabled) && (isRandom ||  availHero[i]) )
                {
                    DOTween.Kill("selectHeroPunch");
                    m_btnSelectHero.transform.localRotation = Quaternion.identity;
                    m_btnSelectHero.transform.DOPunchRotation(new Vector3(0f, 0f, -7f), 0.5f, 10, 1f).SetId("selectHeroPunch" );
                }
                else
                {
                    // Otherwise the button is shown only for the random head or an available,
                    // untaken career.
                    m_btnSelectHero.gameObject.SetActive(isRandom || ((CareerManage.instance.Careers[i].IsAvailable) && availHero[i]));
                }

                m_btnSelectHero.transform.Find("lb").GetComponent<UILabel>().text = isRandom ? "随便哪个" : "就选我啦！";
            } 
        }
        else
        {
            transform.Find(SELECT_HERO_NAME).gameObject.SetActive(false);
            m_btnSelectHero.gameObject.SetActive(false);
        }
    }

    private void Init()
    {
        ShowHeroHead();
        UIEventListener.Get(m_btnSelectHero.gameObject).onClick = this.DecideHero;
    }

    private void DecideHero(GameObject btn)
    {
        if (!selectedHero)
        {
            short heroIndex = short.Parse(currentSelectedHero.name);
            // Skill 0 is sent here; the real skill index is sent later by SelectSummonSkill.
            GlobalManage.m_globaManage.GameClient.Send(GameMessageFactory.Construct_SELECT_HERO_REQ(heroIndex, AddBot, 0), true);
        }
    }

    private void ShowSummonSkill()
    {
        Sequence s = DOTween.Sequence();
        // The button is shaken and shrunk to zero, then hidden, only if it is still showing.
        if (m_btnSelectHero.gameObject.activeInHierarchy)
        {
            m_btnSelectHero.GetComponentInChildren<UILabel>().text = "已选择";
            s.Append(m_btnSelectHero.transform.DOShakeRotation(0.8f, 20f, 30, 50f))
                    .Join(m_btnSelectHero.transform.DOScale(new Vector3(0f, 0f, 0f), 0.8f).SetEase(Ease.InElastic))
                    .AppendCallback(() =>
                    {
                        m_btnSelectHero.gameObject.SetActive(false);
                    });
        }
        // heroZone slides out to x = -1000, its content is swapped from heads to skills, then it
        // slides back to x = -640.
        s.Append(transform.Find("heroZone").DOLocalMoveX(-1000, 0.5f).SetEase(Ease.InQuint))
                .AppendCallback(() =>
                {
                    transform.Find("heroZone/scroll/heads").gameObject.SetActive(false);
                    UIWidget skills = transform.Find("heroZone/scroll/skills").GetComponent<UIWidget>();
                    skills.gameObject.SetActive(true);
                    transform.Find(SELECT_HERO_SCROLL).localPosition = Vector3.zero;
                    skills.transform.localPosition = Vector3.zero;
                    SkillInfo[] list = DataEnvironment.m_instance.ActiveSkillManager.summonerSkillInfos;
                    // Height uses 100 per entry while entries sit 120 apart from y = -100; for
                    // example, 3 skills give height 300 and entries at -100, -220 and -340.
                    int height = list.Length * 100;
                    skills.SetDimensions(300, height);
                    for (int i = 0; i < list.Length; i++)
                    {
                        int y = -100 - i * 120;
                        GameObject entry = NGUITools.AddChild(transform.Find("heroZone/scroll/skills").gameObject, summonSkillPrefab);
                        UIEventListener.Get(entry).onClick = this.SelectSummonSkill;
                        entry.transform.Find("skill").GetComponent<UISprite>().spriteName = string.Format("s{0}", list[i].IconId);
                        entry.transform.Find("desc").GetComponent<UILabel>().text = "[00bbf6]" + list[i].Name + "[-]\n" + list[i].Description;
                        entry.transform.Find("check").gameObject.SetActive(false);
                        entry.transform.localPosition = new Vector3(0f, y, 0f);
                        // The name is the list position, not IconId, and SelectSummonSkill sends
                        // it as the skill index.
                        entry.name = i.ToString();
                    }
                    // Preselecting the first entry sends a request with skill index 0.
                    SelectSummonSkill(skills.transform.Find("0").gameObject);

                }).Append(transform.Find("heroZone").DOLocalMoveX(-640, 0.5f).SetEase(Ease.OutQuint))
                .AppendCallback(() =>
                {
                }
                );
    }

    public void SelectSummonSkill(GameObject btn)
    {
        // Re-clicking the checked entry is ignored, so no duplicate request is sent.
        if (currentSummonSkill == btn.transform)
        {
            return;
        }
        btn.transform.Find("check").gameObject.SetActive(true);
        if (currentSummonSkill)
        {
            currentSummonSkill.Find("check").gameObject.SetActive(false);
        }
        currentSummonSkill = btn.transform;
        // currentSelectedHero must already be set; ShowAnyPlayerChooseHero sets it through
        // ClickHeroHead before this list exists.
        short heroIndex = short.Parse(currentSelectedHero.name);
        GlobalManage.m_globaManage.GameClient.Send(GameMessageFactory.Construct_SELECT_HERO_REQ(heroIndex, AddBot, sbyte.Parse(btn.name)), true);
    }


    void OnEnable()
    {
        // Order matters: matching starts, slots and the lock are reset, and Init then builds the
        // heads and wires the button.
        CareerManage.instance.StartMatch();
        ResetTSelectHeroPanel();
        Init();
    }

    void OnDisable()
    {
        // Same pool return as ShowHeroOnStage, so the model is reused rather than destroyed.
        if (hero != null && hero.activeInHierarchy)
        {
            hero.transform.parent = ResourceManager.m_instance.m_GamePool.transform;
            ResourceManager.m_instance.m_GamePool.Despawn(hero.transform);

        }
        GameObject.Destroy(stage);
        // The heads and the skill entries added by ShowSummonSkill are cleared, so the next pick builds them afresh.
        MainMenu.DestroyAllChildren(transform.Find("heroZone/scroll/heads"));
        MainMenu.DestroyAllChildren(transform.Find("heroZone/scroll/skills"));
    }

    public void ResetTSelectHeroPanel()
    {
        selectedHero = false;
        for (int i = 0; i < selectedPrefab.Length; i++)
        {
            selectedPrefab[i].SetActive(false);
        }
    }

    public void StartTenSecTimer(int initTime)
    {
        // The countdown starts at initTime and counts down to zero.
        tenSec = initTime;
        Transform time = transform.Find("nameZone/time");
        time.gameObject.SetActive(true);
        time.GetComponent<UILabel>().text = tenSec.ToString();
        time.localScale = Vector3.one * 2f;
        // Killing by id stops a running countdown, so a restart doesn't run two at once.
        DOTween.Kill("timeer", false);
        Sequence s = DOTween.Sequence();
        // Each loop shrinks the label from double size over 0.3 s, waits 0.7 s, then decrements:
        // one step per second. SetLoops takes tenSec at setup, so initTime = 10 gives 10 steps:
        // labels 9 down to 1, then it hides at 0.
        s.Append(time.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack)).AppendInterval(0.7f).AppendCallback(()=> 
        {
            tenSec--;
            if (tenSec > 0)
            {
                time.GetComponent<UILabel>().text = tenSec.ToString();
            }
            else
            {
                time.gameObject.SetActive(false);
            }
        }).SetLoops(tenSec).SetId("timeer");
    }
}
