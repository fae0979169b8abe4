/*
 * Static game states, server addresses, request signing and level formulas. Signatures are
 * lowercase hex MD5 of a time string followed by one of two keys.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// 游戏状态、服务器地址与计算公式
/// </summary>
public static class Utility
{
    public enum GameStates
    {
        Advice,
        Loading,
        Start,
        Talent,
        Property,
        Playing
    }

    #region - 服务器地址 -
    /// <summary>
    /// 服务器根地址，读取 Resources/server.txt
    /// </summary>
    public static string ServerUrl = Resources.Load<TextAsset>("server").text.Trim().TrimEnd('/');
    /// <summary>
    /// Static initialisers run in declaration order, so ServerUrl must stay above these; otherwise
    /// it would be null here and this would become just "/api/activation". Each address is fixed
    /// once, at class initialisation.
    /// </summary>
    public static string ACTIVATURL = ServerUrl + "/api/activation";
    public static string QQURL = ServerUrl + "/api/qq";
    public static string DIANZAN = ServerUrl + "/api/like";
    public static string Uservisitors = ServerUrl + "/api/visitors";
    public static string WORLDURL = ServerUrl + "/world/";
    public static string AWARDURL = ServerUrl + "/api/award";
    #endregion

    #region - 签名 -
    private const string AppSignKey = "YOUR_APP_SIGN_KEY";
    private const string ServerSignKey = "YOUR_SERVER_SIGN_KEY";

    /// <summary>
    /// Unix时间戳（秒）
    /// </summary>
    public static string GetTimeStamps()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
    }

    /// <summary>
    /// 时间与密钥的小写MD5签名，isApp 选择应用密钥或服务器密钥
    /// </summary>
    public static string UserMd5Post(string time, bool isApp = true)
    {
        using (MD5 md5 = MD5.Create())
        {
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(time + (isApp ? AppSignKey : ServerSignKey)));
            StringBuilder builder = new StringBuilder();
            foreach (byte b in hash)
            {
                // "x2" writes each byte as two lowercase hex digits, so the 16 MD5 bytes become 32
                // characters.
                builder.Append(b.ToString("x2"));
            }
            return builder.ToString();
        }
    }
    #endregion

    #region - 公式 -
    /// <summary>
    /// 升到下一级需要的灵元
    /// </summary>
    public static int GetAllExperience(int level)
    {
        // Level 0 needs 50 and level 3 needs 80, ten more for each level.
        return 50 + level * 10;
    }

    /// <summary>
    /// 角色升到下一级需要的好感度
    /// </summary>
    public static int GetAllFavorability(int level, int id)
    {
        // The id multiplies the whole amount: level 2 needs 20 for id 0 and 80 for id 3.
        return (10 + level * 5) * (id + 1);
    }
    #endregion
}
