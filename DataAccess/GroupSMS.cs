/*
 * Serializable input for a group message. NewGroupSMS reads GroupID as the group's name, plus Text
 * and UserID; it leaves ID and Timestamp unread, because the stored ID and time are set while
 * storing.
 */
using System;

[Serializable]
public class GroupSMS
{
    private string id;
    private string groupID;
    private string textSMS;
    private string timestamp;
    private int userID;

    //constructor
    public GroupSMS()
    {
    }

    //the getters and getters
    public string ID
    {
        get { return id; }
        set { id = value; }
    }

    public string GroupID
    {
        get { return groupID; }
        set { groupID = value; }
    }

    public string Text
    {
        get { return textSMS; }
        set { textSMS = value; }
    }

    public string Timestamp
    {
        get { return timestamp; }
        set { timestamp = value; }
    }

    public int UserID
    {
        get { return userID; }
        set { userID = value; }
    }
}
