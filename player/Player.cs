// The host's part, in place of the Unity editor's scenes and player: builds the two scenes in code, runs
// the frames and takes the player's commands from standard input, one a line:
// tap X Y, click PATH, wait S, show (see README).
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Cinemachine;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public static class Player
{
    public static void Main()
    {
        Start();
        for (string line; (line = Console.ReadLine()) != null;) Console.Write(Do(line));
    }

    /// <summary>Registers the scenes and builds scene 0, the splash.</summary>
    public static void Start()
    {
        SceneManager.scenes[0] = Splash;
        SceneManager.scenes[1] = Game;
        Engine.Load(0);
    }

    /// <summary>Carries out one command; only show has something to print.</summary>
    public static string Do(string command)
    {
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "tap" when words.Length == 3:
                Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]));
                Input.held = true;
                Engine.Frame();
                Input.held = false;
                return "";
            case "click" when words.Length == 2:
                var button = Object.FindObjectsOfType<UIEventListener>().FirstOrDefault(b => ("/" + Path(b.transform)).EndsWith("/" + words[1]));
                if (button is null) return "no button " + words[1] + " on the screen\n";
                Engine.Frame(() => button.onClick?.Invoke(button.gameObject));
                return "";
            case "wait" when words.Length == 2:
                for (int i = (int)Math.Round(Number(words[1]) * 60); i > 0; i--) Engine.Frame();
                return "";
            case "show":
                return Show();
            default:
                return "commands: tap X Y, click PATH, wait SECONDS, show\n";
        }
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static string Path(Transform t) => t.parent is null ? t.name : Path(t.parent) + "/" + t.name;

    /// <summary>Every active object that draws something, with its path and position.</summary>
    static string Show()
    {
        var screen = new StringBuilder();
        foreach (var t in Object.FindObjectsOfType<Transform>())
        {
            string what = t.GetComponent<UILabel>() is UILabel label ? "\"" + label.text.TrimEnd('\n').Replace("\n", " / ") + "\""
                : t.GetComponent<UISprite>() is UISprite sprite ? "[" + sprite.spriteName + (sprite.fillAmount < 1 ? " " + sprite.fillAmount.ToString("0.##") : "") + "]"
                : t.GetComponent<SpriteRenderer>()?.sprite is Sprite picture ? "<" + picture.name + ">"
                : t.GetComponent<TextMesh>()?.text;
            if (what != null) screen.AppendLine($"{Path(t)} {t.position} {what}");
        }
        return screen.ToString();
    }

    static GameObject New(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        go.transform.parent = parent?.transform;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static T Add<T>(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0) where T : Component, new() =>
        New(name, parent, x, y, z).AddComponent<T>();

    static UISprite Picture(string name, GameObject parent, float x = 0, float y = 0)
    {
        var sprite = Add<UISprite>(name, parent, x, y);
        sprite.spriteName = name;
        return sprite;
    }

    static SpriteRenderer Drawn(string name, GameObject parent, string sprite, float x = 0, float y = 0, float z = 0)
    {
        var renderer = Add<SpriteRenderer>(name, parent, x, y, z);
        renderer.sprite = new Sprite { name = sprite };
        return renderer;
    }

    /// <summary>A button sends its name to the controller when clicked.</summary>
    static void Buttons(GameObject parent, float y, params string[] names)
    {
        for (int i = 0; i < names.Length; i++)
            UIEventListener.Get(Picture(names[i], parent, 150 * (i - (names.Length - 1) / 2f), y).gameObject).onClick =
                go => GameObject.FindGameObjectWithTag("controller").SendMessage(go.name);
    }

    static GameObject Panel(string name, GameObject parent, params string[] buttons)
    {
        var panel = Picture(name, parent).gameObject;
        Buttons(panel, -300, buttons);
        panel.SetActive(false);
        return panel;
    }

    static void Splash()
    {
        Picture("splash", null).gameObject.AddComponent<init>();
    }

    /// <summary>The game scene: the field in world units, the menus in NGUI's pixels, prefabs under an inactive root.</summary>
    static void Game()
    {
        var camera = New("camera", null, 0, 0, -10);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>();
        var controller = New("controller");
        controller.tag = "controller";
        controller.AddComponent<AudioSource>();
        var c = controller.AddComponent<Controller>();
        c.url = Environment.GetEnvironmentVariable("GAME_SERVER") ?? "http://127.0.0.1:8931/durkno2/init.php/";

        var ground = New("ground", null, -0.4f, -2.2f);
        ground.tag = "bg";
        ground.AddComponent<BoxCollider2D>().size = new Vector2(15.9f, 12.4f);
        c.paizi = Add<SpriteRenderer>("paizi", null, 6.5f, 3, -1);
        c.paizi.tag = "music";
        c.paizi.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
        c.musicon = new Sprite { name = "musicon" };
        c.musicoff = new Sprite { name = "musicoff" };
        c.factory = Add<SpriteRenderer>("factory", null, -6, 2.5f, 0.5f).gameObject;
        c.factory.tag = "factory";
        c.factory2 = Add<SpriteRenderer>("factory2", null, -3, 2.5f, 0.5f).gameObject;
        c.factorysprite = Enumerable.Range(1, 14).Select(i => new Sprite { name = "factory-" + i }).ToArray();
        c.factory2sprite = Enumerable.Range(1, 14).Select(i => new Sprite { name = "factory2-" + i }).ToArray();
        c.cinema = New("cinema");
        c.cinema.AddComponent<CinemachineVirtualCamera>();
        c.durkgrp = New("durkgrp");
        c.enemygrp = New("enemygrp");
        c.moneyshowgrp = New("moneyshowgrp");
        c.soulgrp = New("soulgrp");
        c.coingrp = New("coingrp");
        (c.bgm, c.durkjiao, c.alert, c.dagemoney, c.getmoney, c.bt) = (Clip("bgm"), Clip("durkjiao"), Clip("alert"), Clip("dagemoney"), Clip("getmoney"), Clip("bt"));

        var ui = New("ui");
        c.money = Add<UILabel>("money", ui, 0, 750);
        c.head = Picture("head", ui, -380, 750);
        c.expprogress = Picture("expprogress", ui, -150, 750).gameObject;
        c.hand = Picture("hand", ui, 300, 650).gameObject;
        c.hand.SetActive(false);
        Buttons(ui, -700, "openfactory", "openkj", "opentujian", "updatelv", "deletedata");
        c.ma = Picture("ma", ui, 0, 900).gameObject.AddComponent<TweenPosition>();
        (c.ma.from, c.ma.to, c.ma.enabled) = (new Vector3(0, 900), new Vector3(0, 600), false);
        c.word = New("word", ui);
        c.word.SetActive(false);
        c.wordgrp = New("wordgrp", c.word, 0, 300);
        c.wordgrp.AddComponent<UITable>();
        c.lockgrp = Panel("lockgrp", ui, "endlock");
        c.lockdurk = Add<UISprite>("lockdurk", c.lockgrp, 0, 100);
        c.lockdurkname = Add<UILabel>("lockdurkname", c.lockgrp, 0, -100);
        c.factoryp = Panel("factoryp", ui, "closefactory");
        c.factorygrp = New("factorygrp", c.factoryp, 0, 400);
        c.factorygrp.AddComponent<UITable>();
        c.kjgrp = Panel("kjgrp", ui, "k1", "k2", "k3", "k4", "closekj");
        c.k1timeshow = Add<UILabel>("k1timeshow", c.kjgrp, -225, 0);
        c.k2timeshow = Add<UILabel>("k2timeshow", c.kjgrp, -75, 0);
        c.k3timeshow = Add<UILabel>("k3timeshow", c.kjgrp, 75, 0);
        c.k4timeshow = Add<UILabel>("k4timeshow", c.kjgrp, 225, 0);
        c.tujian = Panel("tujian", ui, "lastpage", "nextpage", "closetujian");
        c.tujiandurk = Add<UISprite>("tujiandurk", c.tujian, 0, 300);
        c.tujiandes = Add<UILabel>("tujiandes", c.tujian);
        c.xinshougrp = Panel("xinshougrp", ui, "closexinshou");
        c.lixiangrp = Panel("lixiangrp", ui, "closelixian", "dbcloselixian");
        c.lixianexp = Add<UILabel>("lixianexp", c.lixiangrp);
        c.genxingrp = Panel("genxingrp", ui, "goupdate", "closegenxin");
        c.tipgrp = New("tipgrp", ui);

        var prefabs = New("prefabs");
        prefabs.SetActive(false);
        c.durklist = new GameObject[19];
        c.enemylist = new GameObject[19];
        for (int i = 0; i < 19; i++)
        {
            var durk = Drawn("durk" + (i + 1), prefabs, "d" + i);
            durk.gameObject.AddComponent<Durkmove>().enabled = false;
            durk.gameObject.AddComponent<Animator>();
            durk.gameObject.AddComponent<BoxCollider>();
            c.durklist[i] = durk.gameObject;
            var enemy = Drawn("enemy" + (i + 1), prefabs, "d" + i);
            enemy.transform.localScale = new Vector3(0.4f, 0.4f, 1);
            enemy.gameObject.AddComponent<enmy>().enabled = false;
            enemy.gameObject.AddComponent<Animator>();
            enemy.gameObject.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
            c.enemylist[i] = enemy.gameObject;
        }
        c.moneyshow = Drawn("moneyshow", prefabs, "moneyshow").gameObject;
        c.moneyshow.AddComponent<Moneyshow>();
        Add<TextMesh>("text", c.moneyshow);
        c.soul = Drawn("soul", prefabs, "soul").gameObject;
        c.soul.AddComponent<Soul>();
        c.coin = Drawn("coin", prefabs, "coin").gameObject;
        c.coin.AddComponent<Soul>();
        c.dage = Drawn("dage", prefabs, "dage").gameObject;
        c.dage.tag = "dage";
        c.dage.AddComponent<dage>();
        var flash = c.dage.AddComponent<TweenColor>();
        (flash.from, flash.duration, flash.enabled) = (new Color(1, 0.3f, 0.3f), 0.1f, false);
        c.dage.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
        c.wordmodel = Add<UILabel>("wordmodel", prefabs).gameObject;
        c.factorymodel = Add<UISprite>("factorymodel", prefabs).gameObject;
        Picture("buy", c.factorymodel, 300);
        Add<UILabel>("description", c.factorymodel, -100, 20);
        Add<UILabel>("price", c.factorymodel, 300, -40);
        c.tip = Add<UILabel>("tip", prefabs).gameObject;
        c.tip.AddComponent<TipLabel>();
    }

    static AudioClip Clip(string name) => new AudioClip { name = name };
}
