/*
 * Looks up localized text by id in an XML-backed table keyed by string. The enum overload uses the
 * member's name as the id. A missing id logs an error and returns null.
 */
using UnityEngine;

public class LocalData
{
    public string id = "Label_001";
    public string field = "test";
    public string des = "des";
}

public class LocalizationTable : XMLTable<string, LocalData>
{
    public enum type
    {
        Label_001,
        Label_002,
        Label_003,
        Label_004,
        Label_005,
    }

    public static string text(type t)
    {
        return text(t.ToString());
    }

    public static string text(string id)
    {
        LocalData data = XMLTable<string, LocalData>.Instance.FindData(id);
        if (data != null)
        {
            return data.field;
        }

        Debug.LogError("Not Find LocalizationTable:" + id);
        return null;
    }
}
