// Stand-in for Easy Save 3: keys and their values kept in one file, SaveFile.es3, in the save folder,
// so that progress survives a restart.
using System;
using UnityEngine;

public static class ES3
{
    const string file = "SaveFile.es3";

    public static void Save<T>(string key, T value) => Store.Set(file, key, value.ToString());
    public static T Load<T>(string key) => (T)Convert.ChangeType(Store.Read(file)[key], typeof(T));
    public static bool KeyExists(string key) => Store.Read(file).ContainsKey(key);
    public static void DeleteKey(string key) => Store.Set(file, key, null);
}
