/*
 * Holds the player's progress numbers and six level tables loaded from JSON text assets in
 * Resources when a Model is built. Each asset is an array of rows carrying "lv", and the
 * constructor flattens the rows into one JsonData object keyed by level plus a field suffix, so a
 * row with lv 3 and need 100 becomes lvlist["3need"] = 100. A missing asset makes Resources.Load
 * return null, and reading t.text then throws.
 */
using LitJson;
using UnityEngine;

public class Model
{
    /// <summary>
    /// Lookup tables keyed "&lt;lv&gt;need" plus one other suffix per table.
    /// </summary>
    public JsonData lvlist;
    public JsonData fatorylvlist;
    public JsonData channenglist;
    public JsonData newfactorylist;
    public JsonData lixianlist;
    public JsonData suijicost;
    public Model getinstance;
    public int money;
    public int exp;
    public int maxlv = 15;
    public int lv = 2;
    public float durkmovespeed = 1;
    public int channenglv = 1;
    public int fatorylv = 1;
    public int newfactorylv = 1;
    public int lixianlv = 1;
    public Model()
    {
        // A JsonData with no type becomes a JSON object the first time it is indexed by a string
        // key.
        lvlist = new JsonData();
        TextAsset t = Resources.Load<TextAsset>("lvlist");
        JsonData data = JsonMapper.ToObject(t.text);
        for (int i = 0; i < data.Count; i++)
        {
            // Concatenation uses the value's ToString, so numeric lv 3 gives "3need"; a duplicate
            // lv overwrites the earlier row, and the int cast throws if the value is not an int.
            lvlist[data[i]["lv"] + "need"] = (int)data[i]["need"];
            lvlist[data[i]["lv"] + "nick"] = data[i]["nick"].ToString();
        }
        fatorylvlist = new JsonData();
        t = Resources.Load<TextAsset>("factorylvlist");
        data = JsonMapper.ToObject(t.text);
        for (int i = 0; i < data.Count; i++)
        {
            fatorylvlist[data[i]["lv"] + "need"] = (int)data[i]["need"];
            fatorylvlist[data[i]["lv"] + "chan"] = (int)data[i]["chan"];
        }
        channenglist = new JsonData();
        t = Resources.Load<TextAsset>("channenglist");
        data = JsonMapper.ToObject(t.text);
        for (int i = 0; i < data.Count; i++)
        {
            channenglist[data[i]["lv"] + "need"] = (int)data[i]["need"];
            // Unlike fatorylvlist, "chan" is stored here as a string.
            channenglist[data[i]["lv"] + "chan"] = data[i]["chan"].ToString();
        }
        newfactorylist = new JsonData();
        t = Resources.Load<TextAsset>("newfactorylist");
        data = JsonMapper.ToObject(t.text);
        for (int i = 0; i < data.Count; i++)
        {
            newfactorylist[data[i]["lv"] + "need"] = (int)data[i]["need"];
            newfactorylist[data[i]["lv"] + "max"] = (int)data[i]["max"];
        }
        lixianlist = new JsonData();
        t = Resources.Load<TextAsset>("lixianlist");
        data = JsonMapper.ToObject(t.text);
        for (int i = 0; i < data.Count; i++)
        {
            lixianlist[data[i]["lv"] + "need"] = (int)data[i]["need"];
            // "time" is stored as a string, so readers must parse it themselves.
            lixianlist[data[i]["lv"] + "time"] = data[i]["time"].ToString();
        }
        suijicost = new JsonData();
        t = Resources.Load<TextAsset>("suijicost");
        data = JsonMapper.ToObject(t.text);
        for (int i = 0; i < data.Count; i++)
        {
            // This table uses the bare level as its key, for example "4", with no suffix.
            suijicost[data[i]["lv"] + ""] = (int)data[i]["need"];
        }
    }
}
