/*
 * Holds every FriendsModel, which LocalDataMgr saves as one JSON file.
 */
using System.Collections.Generic;

/// <summary>
/// 家人缘存档
/// </summary>
public class FriendsSaveData
{
    public List<FriendsModel> friendsList = new List<FriendsModel>();
}
