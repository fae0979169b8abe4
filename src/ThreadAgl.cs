/*
 * Parses a world's event JSON on a new thread, and Join blocks the caller until it finishes. The
 * results go into ArithmeticMgr, where data maps each id to its event and jsonData holds the whole
 * document. FristInst runs only after both are set.
 */
using System.Collections.Generic;
using System.Threading;
using LitJson;

/// <summary>
/// 在线程中解析世界事件库
/// </summary>
public static class ThreadAgl
{
    public static void StartThrAgl(string worldData)
    {
        Thread thread = new Thread(() => Analysis(worldData));
        thread.Start();
        thread.Join();
    }

    private static void Analysis(string worldData)
    {
        ArithmeticMgr.jsonData = null;
        ArithmeticMgr.data = new Dictionary<int, JsonData>();
        try
        {
            JsonData json = JsonMapper.ToObject(worldData);
            JsonData events = json["data"];
            for (int i = 0; i < events.Count; i++)
            {
                // If an id repeats, its last entry wins. An id that is not an integer throws into
                // the catch, which leaves both results empty.
                ArithmeticMgr.data[int.Parse(events[i]["id"].ToString())] = events[i];
            }
            ArithmeticMgr.jsonData = json;
            ArithmeticMgr.FristInst();
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.LogError("事件库解析失败:" + e.Message);
            ArithmeticMgr.jsonData = null;
            ArithmeticMgr.data.Clear();
        }
    }
}
