/*
 * Runs an idle duck-farming scene. A version check against a server comes first; the scene then
 * restores saved progress from an Easy Save entry or starts a new player, and from there repeating
 * Invoke timers drive the game. Start posts the request, and SendPost either calls Onstart or
 * shows the update panel. Onstart spawns the player and ducks, starts the duck-spawn, income and
 * one-second boost-countdown loops, and opens either the story or the offline-reward panel. Shared
 * state lives in model and in fields such as remaindurk and the four boost timers, and savedata
 * writes it out after money, experience and duck-count changes. Levels run from 1 to maxlv and
 * index prefab, sprite and story arrays as lv - 1, while model's upgrade tables are read with keys
 * made of a level number plus a suffix.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;
using DG.Tweening;
using System;
using UnityEngine.SceneManagement;
using Together;
using LitJson;

/// <summary>
/// Scene controller that owns the player object, the duck spawning, the factory upgrade panels, the
/// story and gallery panels, the ad-rewarded boosts and saving.
/// </summary>
public class Controller : MonoBehaviour
{
    /// <summary>
    /// The live player object; it is replaced on each level-up and receives movement and menu
    /// messages through SendMessage.
    /// </summary>
    private GameObject durk;//当前
    /// <summary>
    /// Player prefabs indexed by level minus one, so this needs at least maxlv entries.
    /// </summary>
    public GameObject[] durklist;//主角ui
    public GameObject durkgrp;
    public int maxlv = 19;//1-19
    public int lv = 1;//当前等级
    public GameObject cinema;
    public UILabel money;
    public GameObject factory;
    public GameObject factory2;
    public Sprite[] factorysprite = new Sprite[0];
    public Sprite[] factory2sprite = new Sprite[0];
    public GameObject moneyshow;
    public GameObject moneyshowgrp;
    public GameObject[] enemylist;
    public GameObject enemygrp;
    /// <summary>
    /// Count of ducks on the field; it is saved, restored by createenemy, raised by spawning and
    /// buying, and lowered in makesoul.
    /// </summary>
    public int remaindurk = 0;
    public GameObject soul;
    public GameObject soulgrp;
    public GameObject expprogress;
    public GameObject dage;
    public GameObject word;
    public GameObject wordgrp;
    public GameObject wordmodel;
    /// <summary>
    /// Story lines keyed first by level minus one (0 to 18), then by line number from 0; built by
    /// initword and read by the story and gallery panels.
    /// </summary>
    public Dictionary<int, Dictionary<int, string>> wordlist;
    /// <summary>
    /// Index of the next story line loopshowword will show; unlockdurk resets it to 0.
    /// </summary>
    int wordid = 0;
    public GameObject lockgrp;
    public UISprite lockdurk;
    public UILabel lockdurkname;
    public UISprite head;
    public GameObject kjgrp;
    /// <summary>
    /// When true, updateinvoke halves the duck-spawn interval; set by the second boost and cleared
    /// when it expires or on level-up.
    /// </summary>
    bool isdoublechan = false;
    /// <summary>
    /// When true, makesoul gives a 50% chance of doubled experience; set by the fourth boost.
    /// </summary>
    bool doubleexp = false;
    public GameObject factorymodel;
    public GameObject factorygrp;
    public GameObject factoryp;
    /// <summary>
    /// The five upgrade panels, in order 0 to 4; each panel's name is its index, and factoryevent
    /// uses that name to decide which upgrade to apply.
    /// </summary>
    List<GameObject> factorylist;
    public GameObject tipgrp;
    public GameObject tip;
    public GameObject hand;
    /// <summary>
    /// Compared as a string with the server's "version" field; any difference shows the update
    /// panel instead of starting the game.
    /// </summary>
    public string version = "1";
    public string url = "https://www.game-server.example/durkno2/init.php/";
    public GameObject genxingrp;
    public AudioClip bgm, durkjiao, alert;
    public AudioClip dagemoney, getmoney, bt;
    /// <summary>
    /// 0 means sound on and any other value means off; persisted in PlayerPrefs under "music".
    /// </summary>
    public int isaudio;
    public SpriteRenderer paizi;
    public Sprite musicon, musicoff;
    public GameObject tujian;
    public UISprite tujiandurk;
    public UILabel tujiandes;
    /// <summary>
    /// Page shown in the gallery, from 0 up to the current level minus one; it is kept between
    /// openings.
    /// </summary>
    int tujiannum = 0;
    public GameObject coingrp;
    public GameObject coin;
    Model model;
    /// <summary>
    /// True only for a player with no saved data, which makes Onstart show the story and tutorial
    /// instead of the offline reward.
    /// </summary>
    bool xinshou;
    public GameObject xinshougrp;
    public GameObject lixiangrp;
    /// <summary>
    /// Unix time in seconds of the last save, read from saved data and used to work out offline
    /// experience.
    /// </summary>
    int logout;
    public UILabel lixianexp;
    int lixianexpnum = 0;
    /// <summary>
    /// Remaining seconds of the four ad boosts; 0 means inactive, and timeshow counts them down
    /// once a second.
    /// </summary>
    public int k1time, k2time, k3time, k4time;
    public UILabel k1timeshow, k2timeshow, k3timeshow, k4timeshow;
    void Start()
    {
        // model must exist before getuser, since the request's callback writes saved values into
        // it.
        model = new Model();
        getuser();
        // A missing key reads as 0, so sound starts on for a first run.
        isaudio = PlayerPrefs.GetInt("music");
        if (isaudio == 0)
        {
            Camera.main.transform.GetComponent<AudioSource>().volume = 1f;
            paizi.sprite = musicon;
        }
        else
        {
            Camera.main.transform.GetComponent<AudioSource>().volume = 0f;
            paizi.sprite = musicoff;
        }
    }
    /// <summary>
    /// Sends the fixed uid "1" in a form post; the reply is handled asynchronously by SendPost.
    /// </summary>
    void getuser()
    {
        WWWForm form = new WWWForm();
        form.AddField("uid", "1");
        StartCoroutine(SendPost(url, form));
    }
    //读取数据
    IEnumerator SendPost(string _url, WWWForm _wForm)
    {
        WWW postData = new WWW(_url, _wForm);
        yield return postData;
        // On a network error the message is only logged, so Onstart never runs and the scene stays
        // unstarted.
        if (postData.error != null)
        {
            Debug.Log(postData.error);
        }
        else
        {
            JsonData jsonData = JsonMapper.ToObject(postData.text);



            if (jsonData["version"].ToString() == version)
            {
                // Saved progress is restored only when the versions match; the key names read here
                // must match the ones savedata writes.
                if (ES3.KeyExists("data"))
                {
                    print(ES3.Load<string>("data"));
                    JsonData data = JsonMapper.ToObject(ES3.Load<string>("data"));
                    model.lv = int.Parse(data["lv"].ToString());
                    model.exp = int.Parse(data["exp"].ToString());
                    model.money = int.Parse(data["money"].ToString());
                    model.fatorylv = int.Parse(data["factorylv"].ToString());
                    model.channenglv = int.Parse(data["channenglv"].ToString());
                    model.lixianlv = int.Parse(data["lixianlv"].ToString());
                    model.newfactorylv = int.Parse(data["newfactorylv"].ToString());
                    // logout and remaindurk are fields of the controller rather than model, and
                    // feed the offline reward and createenemy.
                    logout = int.Parse(data["logout"].ToString());
                    remaindurk = int.Parse(data["remaindurk"].ToString());
                }
                else
                {
                    // A new player keeps the defaults in model except lv, which is set to 1; this
                    // JsonData is not stored, and the first real save comes from a later savedata
                    // call.
                    JsonData data = new JsonData();
                    data["lv"] = 1;
                    data["fatorylv"] = 1;
                    data["channenglv"] = 1;
                    data["lixianlv"] = 1;
                    data["newfactorylv"] = 1;
                    data["exp"] = 1;
                    data["money"] = 1;
                    data["remaindurk"] = 10;
                    model.lv = 1;
                    data["logout"] = GetTimeStamp();
                    xinshou = true;
                }
                Onstart();

            }
            else
            {
                genxingrp.SetActive(true);
                // The link is looked up under the key in plat; if reading that key throws, the
                // "taptap" entry is used instead.
                try
                {
                    genxin = jsonData[plat].ToString();
                }
                catch
                {
                    genxin = jsonData["taptap"].ToString();
                }

            }
        }
        yield return null;
    }
    public string plat = "taptap";
    string genxin = string.Empty;
    /// <summary>
    /// Opens the update link stored by SendPost; it is empty if the version matched.
    /// </summary>
    public void goupdate()
    {
        Application.OpenURL(genxin);
    }
    void Onstart()
    {
        // Starts the boost countdown immediately and then every second.
        InvokeRepeating("timeshow", 0, 1);
        //1产生player
        durk = Instantiate(durklist[model.lv - 1], durkgrp.transform);
        durk.transform.position = new Vector3(0, 0, -0.3f);
        durk.tag = "Player";
        durk.GetComponent<Durkmove>().enabled = true;
        cinema.GetComponent<CinemachineVirtualCamera>().Follow = durk.transform;
        changespeed();
        //2产生enemy
        createenemy();
        //3创建enemy loop
        updateinvoke();
        //金币creat loop
        loopcreatemoney();
        updateexp();
        // initword must run before updateword or the gallery, which both read wordlist.
        initword();
        if (xinshou)
        {
            updateword();
            xinshougrp.SetActive(true);
        }
        else
        {
            lixiangrp.SetActive(true);
            // Offline experience is one point per two seconds since the last save, e.g. 3600
            // seconds away gives 1800.
            lixianexpnum = (int.Parse(GetTimeStamp()) - logout) / 2;
            // The cap is the offline-time table value times 30, which is that many minutes at one
            // point per two seconds; a table value of 10 caps the reward at 300.
            if (lixianexpnum > int.Parse(model.lixianlist[model.lixianlv + "time"].ToString()) * 30)
            {
                lixianexpnum = int.Parse(model.lixianlist[model.lixianlv + "time"].ToString()) * 30;
            }
            lixianexp.text = "离线经验:" + lixianexpnum;
        }
        initfactory();
        updatemoney();
        updatehead();
        updatefactoryshow();
        // The first visitor spawns after 60 seconds and another every 60 seconds after that.
        InvokeRepeating("makedage", 60, 60);
    }
    void Update()
    {

    }
    /// <summary>
    /// For each timer the label shows whole minutes and unpadded seconds (65 reads "1:5"). A value
    /// above 1 counts down, 0 means idle, and a value of 1 or below becomes 0 and undoes that
    /// boost's effect. A 900-second boost therefore ticks from 900 to 1 and ends on the next tick.
    /// </summary>
    void timeshow()
    {
        k1timeshow.text = "剩余" + Mathf.Floor(k1time / 60) + ":" + k1time % 60;
        if (k1time > 1)
        {
            k1time--;
        }
        else if (k1time == 0)
        {
        }
        else
        {
            k1time = 0;
            // Ends the first boost by telling the player to stop the automatic walking that k1com
            // started.
            durk.SendMessage("dontwalk");
        }
        k2timeshow.text = "剩余" + Mathf.Floor(k2time / 60) + ":" + k2time % 60;
        if (k2time > 1)
        {
            k2time--;
        }
        else if (k2time == 0)
        {
        }
        else
        {
            k2time = 0;
            isdoublechan = false;
            // Rebuilds the spawn loop at the normal interval now that isdoublechan is false.
            updateinvoke();
        }

        k3timeshow.text = "剩余" + Mathf.Floor(k3time / 60) + ":" + k3time % 60;
        if (k3time > 1)
        {
            k3time--;
        }
        else if (k3time == 0)
        {

        }
        else
        {
            k3time = 0;
            // Restores the base move speed that k3com changed.
            changespeed();
        }

        k4timeshow.text = "剩余" + Mathf.Floor(k4time / 60) + ":" + k4time % 60;
        if (k4time > 1)
        {
            k4time--;
        }
        else if (k4time == 0)
        {

        }
        else
        {
            k4time = 0;
            doubleexp = false;
        }
    }

    /// <summary>
    /// Plays the clip once on this object's AudioSource, only while sound is on.
    /// </summary>
    void playbgm(AudioClip a, bool loop = false)
    {
        if (isaudio == 0)
        {
            GetComponent<AudioSource>().PlayOneShot(a);
        }
    }
    /// <summary>
    /// Builds the five upgrade panels; child 0 is the clickable button, child 1 the description
    /// label and child 2 the cost label.
    /// </summary>
    void initfactory()
    {
        factorylist = new List<GameObject>();
        for (int i = 0; i < 5; i++)
        {
            GameObject go = Instantiate(factorymodel, factorygrp.transform);

            factorygrp.GetComponent<UITable>().Reposition();
            go.name = i.ToString();
            UIEventListener.Get(go.transform.GetChild(0).gameObject).onClick = factoryevent;
            factorylist.Add(go);
            // Panels use sprites "c1" to "c5".
            go.GetComponent<UISprite>().spriteName = "c" + (i + 1);
        }
        updatefactory();
    }
    void updatefactoryshow()
    {
        // The second factory building appears from factory level 4 upward.
        if (model.fatorylv < 4)
        {
            factory2.SetActive(false);
        }
        else
        {
            factory2.SetActive(true);
        }
        // Both sprite arrays are indexed by factory level minus one, so they need an entry for
        // each level up to the cap of 14.
        factory.GetComponent<SpriteRenderer>().sprite = factorysprite[model.fatorylv - 1];
        factory2.GetComponent<SpriteRenderer>().sprite = factory2sprite[model.fatorylv - 1];
    }
    /// <summary>
    /// Handles a click on an upgrade button. The price is read back from the panel's cost label, so
    /// a label showing non-numeric text blocks the purchase. Money is deducted first, and then the
    /// panel's name picks the upgrade; for the four levelled upgrades, reaching 14 is the cap.
    /// </summary>
    void factoryevent(GameObject go)
    {
        int result = 0;
        if (int.TryParse(go.transform.parent.GetChild(2).GetComponent<UILabel>().text, out result)==false )
        {
            showtips("满级");
            return;
        }
        if (model.money >= int.Parse(go.transform.parent.GetChild(2).GetComponent<UILabel>().text))
        {
            model.money -= int.Parse(go.transform.parent.GetChild(2).GetComponent<UILabel>().text);
            updatemoney();
            playbgm(getmoney);
            // Panel 0 buys one duck immediately, with no check against the field maximum that
            // loopcreateenemy uses.
            if (go.transform.parent.name == "0")
            {
                int randomlv=0;
                if (model.lv >= 3)
                {
                    // Random.Range with ints excludes the upper bound, so the index is lv - 1, lv
                    // - 2 or lv - 3. At level 5 that gives prefab index 4, 3 or 2, a duck of the
                    // current level or up to two levels lower.
                    randomlv = model.lv - UnityEngine.Random.Range(1, 4);
                }
                else if (model.lv == 2)
                {
                    // At level 2 the index is 0 or 1 with equal chance; at level 1 it is always 0.
                    if (UnityEngine.Random.value < 0.5f)
                    {
                        randomlv = 0;
                    }
                    else
                    {
                        randomlv = 1;
                    }

                }
                else
                {
                    randomlv = 0;
                }

                GameObject enemy = Instantiate(enemylist[randomlv], enemygrp.transform);
                enemy.transform.position = new Vector3(UnityEngine.Random.Range(-8.3f, 6.8f), UnityEngine.Random.Range(-7f, -3.8f), -0.5f);
                // Matches createenemy: only level-1 duck prefabs keep their original scale.
                if (randomlv>0)
                {
                    enemy.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
                }
                enemy.tag = "en";
                // The name holds the player's current level rather than the prefab's level;
                // makesoul parses it to set the experience reward.
                enemy.name = model.lv.ToString();
                enemy.GetComponent<enmy>().enabled = true;
                remaindurk++;
                showtips("购买成功");

            }
            if (go.transform.parent.name == "1")
            {
                if (model.fatorylv >= 14)
                {
                    showtips("满级");
                    return;
                }
                model.fatorylv++;
                updatefactoryshow();
            }
            if (go.transform.parent.name == "2")
            {
                if (model.channenglv >= 14)
                {
                    showtips("满级");
                    return;
                }
                model.channenglv++;
                // Restarts the spawn loop so the new interval takes effect at once.
                updateinvoke();
            }
            if (go.transform.parent.name == "3")
            {
                if (model.newfactorylv >= 14)
                {
                    showtips("满级");
                    return;
                }
                model.newfactorylv++;
            }
            if (go.transform.parent.name == "4")
            {
                if (model.lixianlv >= 14)
                {
                    showtips("满级");
                    return;
                }
                model.lixianlv++;
            }
            // Refreshes all labels, including the cost label that the next click will read as the
            // price.
            updatefactory();
        }
        else
        {

            showtips("金币不够");
        }



    }
    //更新工厂
    void updatefactory()
    {
        // Each description and cost comes from a model table keyed by level plus a suffix; factory
        // level 3, for example, reads "3chan" and "3need". At level 14 the cost label becomes text
        // that factoryevent cannot parse, which stops further purchases.
        factorylist[0].transform.GetChild(1).GetComponent<UILabel>().text = "立即产出一只随机鸭鸭";
        factorylist[0].transform.GetChild(2).GetComponent<UILabel>().text = model.suijicost[model.lv + ""].ToString();
        factorylist[1].transform.GetChild(1).GetComponent<UILabel>().text = "鸭厂获得金币数量上升当前(" + model.fatorylvlist[model.fatorylv + "chan"] + "金币/秒)";
        factorylist[1].transform.GetChild(2).GetComponent<UILabel>().text = model.fatorylvlist[model.fatorylv + "need"].ToString();
        if (model.fatorylv>=14)
        {
            factorylist[1].transform.GetChild(2).GetComponent<UILabel>().text = "满级";
        }
        factorylist[2].transform.GetChild(1).GetComponent<UILabel>().text = "产鸭速度上升当前(" + model.channenglist[model.channenglv + "chan"] + "秒/只)";
        factorylist[2].transform.GetChild(2).GetComponent<UILabel>().text = model.channenglist[model.channenglv + "need"].ToString();
        if (model.channenglv >= 14)
        {
            factorylist[2].transform.GetChild(2).GetComponent<UILabel>().text = "满级";
        }
        factorylist[3].transform.GetChild(1).GetComponent<UILabel>().text = "修建新厂当前最大" + model.newfactorylist[model.newfactorylv + "max"] + "只";
        factorylist[3].transform.GetChild(2).GetComponent<UILabel>().text = model.newfactorylist[model.newfactorylv + "need"].ToString();
        if (model.newfactorylv >= 14)
        {
            factorylist[3].transform.GetChild(2).GetComponent<UILabel>().text = "满级";
        }
        factorylist[4].transform.GetChild(1).GetComponent<UILabel>().text = "最大离线市场" + model.lixianlist[model.lixianlv + "time"] + "分钟";
        factorylist[4].transform.GetChild(2).GetComponent<UILabel>().text = model.lixianlist[model.lixianlv + "need"].ToString();
        if (model.lixianlv >= 14)
        {
            factorylist[4].transform.GetChild(2).GetComponent<UILabel>().text = "满级";
        }
    }
    /// <summary>
    /// Shows the upgrade panel and tells the player object the menu opened; closefactory undoes
    /// both.
    /// </summary>
    public void openfactory()
    {
        factoryp.SetActive(true);
        durk.SendMessage("openmenu");
        playbgm(bt);
    }
    public void closefactory()
    {

        factoryp.SetActive(false);
        durk.SendMessage("closemenu");
        playbgm(bt);
    }
    /// <summary>
    /// Level-up, public so the UI can call it. It runs only once experience has reached the level
    /// requirement, and at maxlv it shows a tip and stops. It swaps in the next player prefab,
    /// resets experience to 0, starts the new level's story, and saves. Ducks already on the field
    /// keep the level stored in their names.
    /// </summary>
    public void updatelv()
    {

        if (model.exp >= (int)model.lvlist[model.lv + "need"])
        {

            if (model.lv >= maxlv)
            {
                showtips("未完待续");
                return;

            }
            Destroy(durk);
            model.lv++;
            // Same setup as in Onstart, now for the prefab of the new level.
            durk = Instantiate(durklist[model.lv - 1], durkgrp.transform);
            durk.transform.position = new Vector3(0f, 0f, -0.3f);
            durk.tag = "Player";
            durk.GetComponent<Durkmove>().enabled = true;
            cinema.GetComponent<CinemachineVirtualCamera>().Follow = durk.transform;
            model.exp = 0;
            updateexp();
            updateword();
            changespeed();
            updatehead();

            // The boost timers are zeroed here, so their effects are undone here as timeshow's
            // expiry does. The new player object already walks and moves at the base speed.
            k1time = 0;
            k2time = 0;
            k3time = 0;
            k4time = 0;
            isdoublechan = false;
            doubleexp = false;
            updateinvoke();
            savedata();
        }
        else
        {

        }

    }
    /// <summary>
    /// Builds the story for each of the 19 levels. Each text is split on '&amp;' into lines
    /// numbered from 0, so a five-segment text gives keys 0 to 4 under its level index.
    /// </summary>
    void initword()
    {
        wordlist = new Dictionary<int, Dictionary<int, string>>();
        //lv1
        string s = string.Empty;
        string[] array;
        s = "那个冬天&他满身是伤的&躺在我鸭厂旁边&出于好奇我帮他包扎了下&希望他多留些时日";
        array = s.Split('&');
        Dictionary<int, string> d = new Dictionary<int, string>();
        for (int i = 0; i < array.Length; i++)
        {
            d.Add(i, array[i]);

        }
        wordlist.Add(0, d);
        //lv2
        s = "伤已经好的差不多了&可他好像没有离开的意思&这让我有点窃喜&如果他永远不离开多好";
        array = s.Split('&');
        Dictionary<int, string> d1 = new Dictionary<int, string>();
        for (int i = 0; i < array.Length; i++)
        {
            d1.Add(i, array[i]);

        }
        wordlist.Add(1, d1);
        //lv3
        s = "他出门总是遮遮掩掩的&像是在躲避什么&我不放心&就给他做了个纸箱&这样别人就认不出他了&他也很开心";
        array = s.Split('&');
        Dictionary<int, string> d2 = new Dictionary<int, string>();
        for (int i = 0; i < array.Length; i++)
        {
            d2.Add(i, array[i]);

        }
        wordlist.Add(2, d2);
        //lv4
        s = "他越来越开朗&我真欣慰&虽然还很害羞&喜欢躲在墙后&但他的点点滴滴&都印在我的眼里";
        array = s.Split('&');
        Dictionary<int, string> d3 = new Dictionary<int, string>();
        for (int i = 0; i < array.Length; i++)
        {
            d3.Add(i, array[i]);
        }
        wordlist.Add(3, d3);
        //lv5
        s = "由于长时间探头探脑&他的脖子变得有点长&担心他着凉&我便织了一条围巾给他";
        array = s.Split('&');
        Dictionary<int, string> d4 = new Dictionary<int, string>();
        for (int i = 0; i < array.Length; i++)
        {
            d4.Add(i, array[i]);

        }
        wordlist.Add(4, d4);
        //lv6
        s = "不知道是旧伤复发还是着凉&他看上去有点萎靡不振&多让他卧床休息&他也不听&时常夜出晚归";
        array = s.Split('&');
        Dictionary<int, string> d5 = new Dictionary<int, string>();
        for (int i = 0; i < array.Length; i++)
        {
            d5.Add(i, array[i]);

        }
        wordlist.Add(5, d5);
        //lv7
        s = "原来他背着我&去烫了头&还不好意思的样子&我一时兴起&给他涂了个眼影";
        array = s.Split('&');
        Dictionary<int, string> d6 = new Dictionary<int, string>();
        for (int i = 0; i < array.Length; i++)
        {
            d6.Add(i, array[i]);

        }
        wordlist.Add(6, d6);
        //lv8
        s = "我给他扎了2个小辫&还带他做了一次&全身漂染&这下我的鸭鸭&就是全村最美的鸭鸭";
        array = s.Split('&');
        Dictionary<int, string> d7 = new Dictionary<int, string>();
        for (int i = 0; i < array.Length; i++)
        {
            d7.Add(i, array[i]);

        }
        wordlist.Add(7, d7);
        //lv9
        s = "他变得越来越会撩人&不知道从哪学的&叼个花,整天夸我好看";
        array = s.Split('&');
        Dictionary<int, string> d8 = new Dictionary<int, string>();
        for (int i = 0; i < array.Length; i++)
        {
            d8.Add(i, array[i]);

        }
        wordlist.Add(8, d8);
        //lv10
        s = "他不见了&我焦急如焚&最后在一篇新闻里看见他&他竟然正在被通缉&我无法相信&他不是那种鸭！";
        array = s.Split('&');
        Dictionary<int, string> d9 = new Dictionary<int, string>();
        for (int i = 0; i < array.Length; i++)
        {
            d9.Add(i, array[i]);

        }
        wordlist.Add(9, d9);
        //lv11
        s = "他坦白了一切&原来他曾是知名侦探&后被陷害入狱&狱中得知我可能是翻盘的关键&遂越狱前来保护我";
        array = s.Split('&');
        Dictionary<int, string> d10 = new Dictionary<int, string>();
        for (int i = 0; i < array.Length; i++)
        {
            d10.Add(i, array[i]);

        }
        wordlist.Add(10, d10);
        //lv12
        s = "逃亡中他身负重伤&最终倒在了我鸭厂边&于是我便在那个冬天&遇见了他";
        array = s.Split('&');
        Dictionary<int, string> d11 = new Dictionary<int, string>();
        for (int i = 0; i < array.Length; i++)
        {
            d11.Add(i, array[i]);
        }
        wordlist.Add(11, d11);
        //lv13
        s = "他带着我逃亡印度&一开始我是不同意的&死也不会离开这片鸭厂&直到他拿出了一串烤串&恩！真香！";
        array = s.Split('&');
        Dictionary<int, string> d12 = new Dictionary<int, string>();
        for (int i = 0; i < array.Length; i++)
        {
            d12.Add(i, array[i]);

        }
        wordlist.Add(12, d12);
        //lv14
        s = "具有过人经历的他&成功的当上了老总&对外是知名企业家&对内悄悄地调查着&那个事件的真相";
        array = s.Split('&');
        Dictionary<int, string> d13 = new Dictionary<int, string>();
        for (int i = 0; i < array.Length; i++)
        {
            d13.Add(i, array[i]);

        }
        wordlist.Add(13, d13);
        //lv15
        s = "他的功夫很是了得&乌鸦坐飞机&猛虎打地鼠&一些独门绝技随手拈来&有他保护我&我很是安心";
        array = s.Split('&');
        Dictionary<int, string> d14 = new Dictionary<int, string>();
        for (int i = 0; i < array.Length; i++)
        {
            d14.Add(i, array[i]);

        }
        wordlist.Add(14, d14);
        //lv16
        s = "你相信有神明吗&这是他对我说的最后一句话&只留下几百亿家产&和一枚戒指&便消失得无影无踪&我拿着几百亿&心中无比悲痛";
        array = s.Split('&');
        Dictionary<int, string> d15 = new Dictionary<int, string>();
        for (int i = 0; i < array.Length; i++)
        {
            d15.Add(i, array[i]);

        }
        wordlist.Add(15, d15);
        //lv17
        s = "在睡梦中&我见到了神明&要继承这百亿家产&必须转生为鸭&经历九九八十一难&百亿之花才能绽放";
        array = s.Split('&');
        Dictionary<int, string> d16 = new Dictionary<int, string>();
        for (int i = 0; i < array.Length; i++)
        {
            d16.Add(i, array[i]);

        }
        wordlist.Add(16, d16);
        //lv18
        s = "一脚醒来&我貌似被谁踢出了被窝&我照了照镜子&天呐！我变成了一只小鸭&嘿嘿，我还挺可爱";
        array = s.Split('&');
        Dictionary<int, string> d17 = new Dictionary<int, string>();
        for (int i = 0; i < array.Length; i++)
        {
            d17.Add(i, array[i]);

        }
        wordlist.Add(17, d17);
        //lv19
        s = "这就是鸭鸭的世界吗&怀着兴奋的心情&带上鸭鸭帽&出发探索这未知的世界";
        array = s.Split('&');
        Dictionary<int, string> d18 = new Dictionary<int, string>();
        for (int i = 0; i < array.Length; i++)
        {
            d18.Add(i, array[i]);

        }
        wordlist.Add(18, d18);

    }
    /// <summary>
    /// Locks player movement and starts adding one story line every two seconds; endlock releases
    /// the lock.
    /// </summary>
    void updateword()
    {
        durk.SendMessage("movecan", false);
        word.SetActive(true);
        InvokeRepeating("loopshowword", 0, 2);
    }
    /// <summary>
    /// Each tick adds a label and then reads the next line. Once wordid passes the last line the
    /// dictionary lookup throws, and the catch stops the loop and shows the unlock panel a second
    /// later. A five-line story throws on the sixth tick.
    /// </summary>
    void loopshowword()
    {

        try
        {
            GameObject go = Instantiate(wordmodel, wordgrp.transform);
            go.GetComponent<UILabel>().text = wordlist[model.lv - 1][wordid];
            wordid++;
            wordgrp.GetComponent<UITable>().Reposition();
        }
        catch
        {
            CancelInvoke("loopshowword");
            Invoke("unlockdurk", 1);
            // The label made on the failing tick was instantiated before the lookup threw and has
            // no text, so it is removed here.
            Destroy(wordgrp.transform.GetChild(wordgrp.transform.childCount - 1).gameObject);

        }
    }
    /// <summary>
    /// Resetting wordid here lets the next level's story start from its first line.
    /// </summary>
    void unlockdurk()
    {
        wordid = 0;
        NGUITools.DestroyChildren(wordgrp.transform);
        lockgrp.SetActive(true);
        // Sprite names run "d0", "d1" and so on by level minus one; the name label uses the "nick"
        // entry for the current level.
        lockdurk.spriteName = "d" + (model.lv - 1);
        lockdurk.MakePixelPerfect();
        lockdurkname.text = "解锁:" + model.lvlist[model.lv + "nick"];

    }
    public void endlock()
    {
        durk.SendMessage("movecan", true);
        lockgrp.SetActive(false);
        word.SetActive(false);
    }
    /// <summary>
    /// Caps experience at the current level's requirement, so any surplus is dropped. It shows the
    /// hand hint once a level-up is possible and sets the bar fill, e.g. 150 of 200 gives 0.75.
    /// </summary>
    void updateexp()
    {
        if (model.exp >= (int)model.lvlist[model.lv + "need"])
        {
            model.exp = (int)model.lvlist[model.lv + "need"];
            hand.SetActive(true);
        }
        else
        {
            hand.SetActive(false);
        }
        expprogress.GetComponent<UISprite>().fillAmount = (float)model.exp / (int)model.lvlist[model.lv + "need"];
    }
    void updatehead()
    {
        head.spriteName = "h" + (model.lv - 1);
    }
    /// <summary>
    /// Sends the base move speed from model to the player; timeshow also calls it to end the third
    /// boost.
    /// </summary>
    void changespeed()
    {
        durk.SendMessage("changespeed", model.durkmovespeed);
    }
    void loopcreatemoney()
    {
        InvokeRepeating("createmoney", 0, 1);
    }
    /// <summary>
    /// Runs every second: shakes the factory, shows a floating "+n" label and adds the income for
    /// the current factory level. Through updatemoney this also saves every second.
    /// </summary>
    void createmoney()
    {
        factory.transform.DOShakeScale(0.5f, 0.1f, 1, 0f);
        GameObject go = Instantiate(moneyshow, moneyshowgrp.transform);
        go.transform.GetChild(0).GetComponent<TextMesh>().text = "+" + model.fatorylvlist[model.fatorylv + "chan"];
        model.money += int.Parse(model.fatorylvlist[model.fatorylv + "chan"].ToString());
        // The label sits 0.5 left of the factory and raised by half the label sprite's pixel
        // height divided by 50.
        go.transform.position = new Vector3(factory.transform.position.x - 0.5f, factory.transform.position.y + ((go.GetComponent<SpriteRenderer>().sprite.rect.height / 2) / 50), -0.6f);
        updatemoney();
    }
    //鸭
    void createenemy()
    {
        for (int i = 0; i < remaindurk; i++)
        {
            GameObject enemy = Instantiate(enemylist[model.lv - 1], enemygrp.transform);
            enemy.transform.position = new Vector3(UnityEngine.Random.Range(-8.3f, 6.8f), UnityEngine.Random.Range(-7f, -3.8f), -0.5f);
            if (model.lv > 1)
            {
                enemy.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
            }
            enemy.tag = "en";
            enemy.name = model.lv.ToString();

            enemy.GetComponent<enmy>().enabled = true;
        }
    }
    /// <summary>
    /// Reads the spawn interval for the current capacity level and halves it during the second
    /// boost, e.g. 4 seconds becomes 2. The old loop is cancelled first so only one loop runs, and
    /// the first spawn happens at once.
    /// </summary>
    void updateinvoke()
    {
        float time = float.Parse(model.channenglist[model.channenglv + "chan"].ToString());
        if (isdoublechan)
        {
            time /= 2;
        }
        CancelInvoke("loopcreateenemy");
        InvokeRepeating("loopcreateenemy", 0, time);
    }
    /// <summary>
    /// Adds a duck only while the count is below the "max" for the current farm level, but saves on
    /// every tick either way.
    /// </summary>
    void loopcreateenemy()
    {
        if (remaindurk < (int)model.newfactorylist[model.newfactorylv + "max"])
        {
            GameObject enemy = Instantiate(enemylist[model.lv - 1], enemygrp.transform);
            if (model.lv > 1)
            {
                enemy.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
            }
            enemy.transform.position = new Vector3(UnityEngine.Random.Range(-8.3f, 6.8f), UnityEngine.Random.Range(-7f, -3.8f), -0.5f);
            enemy.tag = "en";
            enemy.GetComponent<enmy>().enabled = true;
            enemy.name = model.lv.ToString();
            remaindurk++;

        }
        savedata();

    }
    /// <summary>
    /// Public and takes object so it can be reached through SendMessage with the caught duck. It
    /// lowers the count but never below 0, then adds 8 times the level stored in the duck's name.
    /// During the fourth boost that amount is doubled half the time, so a duck named "3" gives 24
    /// or 48.
    /// </summary>
    public void makesoul(object enemy)
    {

        if (remaindurk > 0)
        {
            remaindurk--;
        }
        playbgm(durkjiao);
        GameObject enmygo = enemy as GameObject;
        if (doubleexp)
        {
            if(UnityEngine.Random.value<0.5)
            {
                model.exp =model.exp + 8 * int.Parse(enmygo.name) *2;
            }
            else
            {
                model.exp = model.exp + 8 * int.Parse(enmygo.name);
            }

        }
        else
        {
            model.exp = model.exp + 8 * int.Parse(enmygo.name);
        }
        updateexp();
        // Eight particles fly from the duck's position along a curved two-point path over 0.4
        // seconds and are each sent "die" when done.
        for (int i = 0; i < 8; i++)
        {
            GameObject go = Instantiate(soul, soulgrp.transform);
            go.transform.position = new Vector3(enmygo.transform.position.x, enmygo.transform.position.y, -0.7f);
            float x = UnityEngine.Random.Range(-1f, 1f);
            float y = UnityEngine.Random.Range(0.6f, 1f);
            float y1 = UnityEngine.Random.Range(-0.2f, 0.2f);
            Vector3[] path = { new Vector3(enmygo.transform.position.x - x / 1.5f, enmygo.transform.position.y + y, -0.7f), new Vector3(enmygo.transform.position.x - x, enmygo.transform.position.y + y1, -0.7f) };
            go.transform.DOPath(path, 0.4f, PathType.CatmullRom).SetEase(Ease.OutBounce).OnComplete(
                () => {
                    go.SendMessage("die");
                    });
        }
        savedata();
        // The particle paths were computed from the duck's position before this destroy.
        Destroy(enmygo);
    }
    /// <summary>
    /// Writes model's levels, money, experience, remaindurk and the current time under the "data"
    /// key; that time becomes logout for the next offline reward.
    /// </summary>
    void savedata()
    {
        JsonData data = new JsonData();
        data["lv"] = model.lv;
        data["factorylv"] = model.fatorylv;
        data["channenglv"] = model.channenglv;
        data["lixianlv"] = model.lixianlv;
        data["newfactorylv"] = model.newfactorylv;
        data["exp"] = model.exp;
        data["money"] = model.money;
        data["remaindurk"] = remaindurk;
        data["logout"] = GetTimeStamp();
        ES3.Save("data", data.ToJson());
    }
    public void closegenxin()
    {
        genxingrp.SetActive(false);
    }
    /// <summary>
    /// Spawns a visitor at the left edge, x -10, at a random height, plays the alert and enables
    /// the ma tween.
    /// </summary>
    void makedage()
    {
        GameObject dage = Instantiate(this.dage, enemygrp.transform);
        dage.transform.position = new Vector3(-10f, UnityEngine.Random.Range(-5.6f, 1f), -1f);
        playbgm(alert);
        ma.enabled = true;
    }
    /// <summary>
    /// Adds 100 money and scatters ten coins from the given object, spread wider (±2) than the
    /// souls in makesoul.
    /// </summary>
    void makecoin(object d)
    {
        GameObject enmygo = d as GameObject;
        model.money += 100;
        updatemoney();
        playbgm(dagemoney);
        for (int i = 0; i < 10; i++)
        {
            GameObject go = Instantiate(coin, coingrp.transform);
            go.transform.position = new Vector3(enmygo.transform.position.x, enmygo.transform.position.y, -0.7f);
            float x = UnityEngine.Random.Range(-2f, 2f);
            float y = UnityEngine.Random.Range(0.6f, 1f);
            float y1 = UnityEngine.Random.Range(-0.2f, 0.2f);
            Vector3[] path = { new Vector3(enmygo.transform.position.x - x / 1.5f, enmygo.transform.position.y + y, -0.7f), new Vector3(enmygo.transform.position.x - x, enmygo.transform.position.y + y1, -0.7f) };
            go.transform.DOPath(path, 0.4f, PathType.CatmullRom).SetEase(Ease.OutBounce).OnComplete(
                () => {
                    go.SendMessage("die");
                });
        }
    }

    public TweenPosition ma;
    public void openkj()
    {
        kjgrp.SetActive(true);
        durk.SendMessage("openmenu");
        playbgm(bt);
    }
    public void closekj()
    {
        kjgrp.SetActive(false);
        durk.SendMessage("closemenu");
        playbgm(bt);
    }

    /// <summary>
    /// Each of the four boosts can start only while its timer is 0. AdCloseCallback is a single
    /// shared slot that is reassigned on every press, so the reward goes to whichever handler set
    /// it last, and only when the close reports success.
    /// </summary>
    public void k1()
    {
        playbgm(bt);
        if (k1time <= 0)
        {
            if (TGSDK.CouldShowAd("YOUR_AD_SCENE_ID") == true)
            {
                TGSDK.ShowAd("YOUR_AD_SCENE_ID");
            }
            TGSDK.AdCloseCallback = (scene, name, sucess) => {
                if (sucess == true)
                {
                    k1com();
                }
            };
        }
    }
    void k1com()
    {
        // 900 seconds of automatic walking; the null check covers a close callback that arrives
        // before a player exists.
        k1time = 900;

        if (durk)
        {
            durk.SendMessage("autowalk");
        }
        
    }
    public void k2()
    {
        playbgm(bt);
        if (k2time <= 0)
        {
            if (TGSDK.CouldShowAd("YOUR_AD_SCENE_ID") == true)
            {
                TGSDK.ShowAd("YOUR_AD_SCENE_ID");
            }
            TGSDK.AdCloseCallback = (scene, name, sucess) => {
                if (sucess == true)
                {
                    k2com();
                }
            };
        }
    }
    void k2com()
    {
        // 900 seconds of halved spawn interval; updateinvoke applies it at once.
        k2time = 900;
        isdoublechan = true;
        updateinvoke();
    }
    public void k3()
    {
        playbgm(bt);
        if (k3time <= 0)
        {
            if (TGSDK.CouldShowAd("YOUR_AD_SCENE_ID") == true)
            {
                TGSDK.ShowAd("YOUR_AD_SCENE_ID");
            }
            TGSDK.AdCloseCallback = (scene, name, sucess) => {
                if (sucess == true)
                {
                    k3com();
                }
            };
        }
    }
    void k3com()
    {
        // 300 seconds with half the base speed value sent to the player; timeshow restores the
        // base value afterwards.
        k3time = 300;
        durk.SendMessage("changespeed", model.durkmovespeed / 2f);
    }
    public void k4()
    {
        playbgm(bt);
        if (k4time <= 0)
        {
            if (TGSDK.CouldShowAd("YOUR_AD_SCENE_ID") == true)
            {
                TGSDK.ShowAd("YOUR_AD_SCENE_ID");
            }
            TGSDK.AdCloseCallback = (scene, name, sucess) => {
                if (sucess == true)
                {
                    k4com();
                }
            };
        }
    }
    void k4com()
    {
        // 300 seconds of the 50% double-experience chance in makesoul.
        k4time = 300;
        doubleexp = true;
    }

    //委托事件
    static Action<string, string> fk;
    public void opentujian()
    {
        durk.SendMessage("openmenu");
        tujian.SetActive(true);
        updatetujian();
        playbgm(bt);
    }
    public void closetujian()
    {
        durk.SendMessage("closemenu");
        tujian.SetActive(false);
        playbgm(bt);
    }
    /// <summary>
    /// Shows the duck sprite and the full story for the current gallery page. The label is placed
    /// so its centre sits half its height below 85.5, which keeps a fixed top position whatever the
    /// text length.
    /// </summary>
    void updatetujian()
    {
        tujiandurk.spriteName = "d" + tujiannum;
        tujiandurk.MakePixelPerfect();
        tujiandurk.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
        string s = string.Empty;
        for (int i = 0; i < wordlist[tujiannum].Count; i++)
        {
            s += wordlist[tujiannum][i] + "\n";
        }
        tujiandes.text = s;
        tujiandes.transform.localPosition = new Vector3(tujiandes.transform.localPosition.x, 85.5f - tujiandes.height / 2, 0);
    }
    public void nextpage()
    {
        playbgm(bt);
        // Only pages up to the current level minus one are unlocked.
        if (tujiannum >= model.lv - 1)
        {
            showtips("未解锁");
            return;
        }
        tujiannum++;
        updatetujian();
    }
    public void lastpage()
    {
        playbgm(bt);
        if (tujiannum <= 0)
        {
            return;
        }
        tujiannum--;
        updatetujian();
    }
    /// <summary>
    /// Shows money in short form. Values from 10000 up to 9999999 show as tens of thousands plus
    /// "w", e.g. 123456 gives "12w". From 10000000 up they show as tens of millions plus "b", e.g.
    /// 25000000 gives "2b". The label is right-aligned by placing its left edge at 420 minus its
    /// width, and the method always ends by saving.
    /// </summary>
    void updatemoney()
    {
        if (model.money >= 10000 && model.money < 10000000)
            money.text = (Mathf.FloorToInt(model.money / 10000)) + "w";
        else if (model.money >= 10000000)
            money.text = (Mathf.FloorToInt(model.money / 10000000)) + "b";
        else
            money.text = model.money.ToString();
        //余额右对齐
        money.transform.localPosition = new Vector3(450 - money.width - 30, money.transform.localPosition.y, money.transform.localPosition.z);
        savedata();
    }
    /// <summary>
    /// Toggles sound, persists the choice, sets the camera's music volume and the sign sprite, and
    /// turns the sign's collider back on after 0.2 seconds.
    /// </summary>
    public void musicchoose()
    {
        if (isaudio == 0)
        {
            isaudio = 1;
        }
        else
        {
            isaudio = 0;
        }
        PlayerPrefs.SetInt("music", isaudio);

        if (isaudio == 0)
        {
            Camera.main.transform.GetComponent<AudioSource>().volume = 1f;
            paizi.sprite = musicon;
        }
        else
        {
            Camera.main.transform.GetComponent<AudioSource>().volume = 0f;
            paizi.sprite = musicoff;
        }
        Invoke("musicbox", 0.2f);
    }
    void musicbox()
    {

        paizi.GetComponent<BoxCollider2D>().enabled = true;
    }
    public void closexinshou()
    {
        xinshougrp.SetActive(false);
    }
    /// <summary>
    /// Takes the normal offline reward; dbcloselixian is the ad route that doubles it.
    /// </summary>
    public void closelixian()
    {
        playbgm(bt);
        lixiangrp.SetActive(false);
        lixiancom();

    }
    /// <summary>
    /// Adds the offline experience lixianexpnum that Onstart worked out. updateexp may clamp it to
    /// the level requirement.
    /// </summary>
    void lixiancom()
    {
        model.exp += lixianexpnum;
        savedata();
        updateexp();
        print(lixianexpnum);
    }
    /// <summary>
    /// The panel closes and the doubled reward is paid only when the ad's close callback reports
    /// success; a failed show only displays a tip.
    /// </summary>
    public void dbcloselixian()
    {
        playbgm(bt);
        if (TGSDK.CouldShowAd("YOUR_AD_SCENE_ID") == true)
        {
            TGSDK.ShowAd("YOUR_AD_SCENE_ID");
        }
        TGSDK.AdShowFailedCallback = (scene, name, error) =>
        {
            showtips("广告播放错误");
        };
        TGSDK.AdShowSuccessCallback = (scene, name) =>
        {
            print(name);
        };
        TGSDK.AdCloseCallback = (scene, name, sucess) =>
        {

            if (sucess == true)
            {

                lixiangrp.SetActive(false);
                lixiancom2();
            }

        };
    }
    void lixiancom2()
    {
        model.exp += lixianexpnum * 2;
        savedata();
        updateexp();
        print(lixianexpnum);
    }
    /// <summary>
    /// Floating message that rises 300 units over 1.4 seconds under tipgrp.
    /// </summary>
    void showtips(string s)
    {
        GameObject go = Instantiate(tip, tipgrp.transform);
        go.GetComponent<UILabel>().text = s;
        go.transform.DOLocalMoveY(go.transform.localPosition.y + 300, 1.4f);
    }

    /// <summary>
    /// Whole seconds since the Unix epoch in UTC, as a string; Onstart parses it with int.Parse to
    /// subtract logout.
    /// </summary>
    public string GetTimeStamp()
    {
        return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds).ToString();


    }
    /// <summary>
    /// Deletes the saved progress and loads scene 1, so the next start takes the new-player path.
    /// </summary>
    public void deletedata()
    {
        ES3.DeleteKey("data");
        SceneManager.LoadScene(1);
    }
}
