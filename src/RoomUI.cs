/*
 * Keeps a WebSocket to GameDefine.ws_room and turns incoming text frames into SocketMsg entries on
 * UIManager's SocketMsgQueue, instead of acting on them inside the socket callbacks. The
 * connection opens on awake. On close or error the socket is dropped and one reconnect is tried,
 * and only a received message allows another retry. Senddata writes text only while the socket is
 * open.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UICore;
using BridaNo.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
public class RoomUI : BaseUI, WebSocketUnityDelegate
{
    WebSocketUnity webSocket;//创建聊天连接
    /// <summary>
    /// Cleared when a reconnect is tried and set again by any received frame, so failures with no
    /// message between them trigger only one retry.
    /// </summary>
    bool ibautoconn = true;
    public override void InitUIOnAwake()
    {
        base.InitUIOnAwake();
      
        IniUIData();
        WsConnectChat();
    }

    public override void InitLauguageText()
    {
        base.InitLauguageText();
    }

    public override void IniUIData()
    {
        base.IniUIData();
        UiId = EUiId.RoomUI;
        uiType.rootType = EUIRootType.KeepAbove;
        uiType.showMode = EShowUIMode.DoNothing;

    }

    public override void PushPara(System.Object data)
    {

    }
    public override void BtnClieck(GameObject objclieck)
    {
        base.BtnClieck(objclieck);
     
    }

    /// <summary>
    /// If a socket already exists, this closes it, clears the field and returns without opening a
    /// new one. The close and error handlers clear the field first, so their call opens a fresh
    /// socket. Exceptions are swallowed.
    /// </summary>
    public void WsConnectChat()
    {
        try
        {
            if (webSocket != null)
            {
                webSocket.Close();
                webSocket = null;
                return;
            }
            webSocket = new WebSocketUnity(GameDefine.ws_room, this);
            webSocket.Open();
        }
        catch
        {

        }
    }

    /// <summary>
    /// 发送消息
    /// </summary>
    /// <param name="message"></param>
    public bool Senddata(System.Object message)
    {

        try
        {
            // Returns false when the socket isn't open or when sending throws; a null socket also
            // ends in false through the catch.
            if (webSocket.IsOpened())
            {
                webSocket.Send(message.ToString());
                return true;
            }
        }
        catch (Exception error)
        {
            Debug.Log(error.Message);
        }


        return false;
    }

    #region WebSocketUnityDelegate 实现的委托方法

    public void OnWebSocketUnityOpen(string sender)
    {
        // Queued rather than dispatched, so the room screens send enter_single_stage_one from
        // Update on the main thread.
        UIManager.GetInstance().SocketMsgQueue.Enqueue(new SocketMsg(OpCode.room_connect_open, 1));
    }



    public void OnWebSocketUnityClose(string reason)
    {
        // Cleared before WsConnectChat, otherwise that call would close and return instead of
        // reconnecting.
        webSocket = null;
        if (ibautoconn)
        {
            ibautoconn = false;
            //断开重连,要放在调试这前面
            WsConnectChat();
            Debug.Log("xxxxxOnWebSocketUnityClose");
        }
    }

    public void OnWebSocketUnityError(string error)
    {
        webSocket = null;
        if (ibautoconn)
        {
            ibautoconn = false;
            //断开重连,要放在调试这前面
            WsConnectChat();
            Debug.Log("xxxxxOnWebSocketUnityClose");
        }
    }

    public void OnWebSocketUnityReceiveMessage(string message)
    {
        ibautoconn = true;
        // "OK" and empty frames are dropped, but they have already re-armed the reconnect flag
        // above.
        if (message == "OK" || string.IsNullOrEmpty(message))
        {
            return;
        }
        Debug.Log("room rec:"+message);
        JToken json = JsonConvert.DeserializeObject(message) as JToken;
        // The "type" field must match an OpCode name; a message of another type is dropped.
        OpCode eventcode;
        if (!Enum.TryParse(json.Value<string>("type"), out eventcode))
        {
            return;
        }

        // The payload is the raw JSON string; Execute handlers such as RankUI's and RoleUI's call
        // message.ToString() and parse it with CommTool.ReadObj.
        UIManager.GetInstance().SocketMsgQueue.Enqueue(new SocketMsg(eventcode, message));
    }

    public void OnWebSocketUnityReceiveDataOnMobile(string base64EncodedData)
    {
        try
        {
            // The text is decoded from base64 and passed to OnWebSocketUnityReceiveData; decoding
            // errors are swallowed.
            byte[] bt = webSocket.decodeBase64String(base64EncodedData);          
            OnWebSocketUnityReceiveData(bt);
        }
        catch
        {
        }
    }

    public void OnWebSocketUnityReceiveData(byte[] data)
    {


    }

    #endregion






}
