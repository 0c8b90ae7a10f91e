// Replacement for the WebSocketUnity plugin: a client WebSocket over ClientWebSocket. Its callbacks
// come from the socket's thread, as the plugin's C# back-end gives them.
using System;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityStandIn;

public interface WebSocketUnityDelegate
{
    void OnWebSocketUnityOpen(string sender);

    void OnWebSocketUnityClose(string reason);

    void OnWebSocketUnityError(string error);

    void OnWebSocketUnityReceiveMessage(string message);

    void OnWebSocketUnityReceiveDataOnMobile(string base64EncodedData);

    void OnWebSocketUnityReceiveData(byte[] data);
}

public class WebSocketUnity
{
    private readonly string url;
    private readonly WebSocketUnityDelegate handler;
    private readonly ClientWebSocket socket = new ClientWebSocket();
    private readonly SemaphoreSlim sending = new SemaphoreSlim(1, 1);

    public WebSocketUnity(string url, WebSocketUnityDelegate handler)
    {
        this.url = url;
        this.handler = handler;
    }

    public void Open()
    {
        Task.Run(Run);
    }

    private async Task Run()
    {
        try
        {
            if (!Engine.NetworkOn)
            {
                throw new WebSocketException("no network");
            }
            await socket.ConnectAsync(new Uri(url), CancellationToken.None);
        }
        catch (Exception ex)
        {
            handler.OnWebSocketUnityError(ex.Message);
            return;
        }
        handler.OnWebSocketUnityOpen(url);
        byte[] buffer = new byte[64 * 1024];
        try
        {
            while (socket.State == WebSocketState.Open)
            {
                System.IO.MemoryStream whole = new System.IO.MemoryStream();
                WebSocketReceiveResult r;
                do
                {
                    r = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                    whole.Write(buffer, 0, r.Count);
                }
                while (!r.EndOfMessage && r.MessageType != WebSocketMessageType.Close);
                if (r.MessageType == WebSocketMessageType.Close)
                {
                    break;
                }
                if (r.MessageType == WebSocketMessageType.Text)
                {
                    handler.OnWebSocketUnityReceiveMessage(Encoding.UTF8.GetString(whole.ToArray()));
                }
                else
                {
                    handler.OnWebSocketUnityReceiveData(whole.ToArray());
                }
            }
        }
        catch (Exception ex)
        {
            handler.OnWebSocketUnityError(ex.Message);
            return;
        }
        handler.OnWebSocketUnityClose(socket.CloseStatusDescription ?? "closed");
    }

    public void Close()
    {
        Task.Run(async () =>
        {
            try
            {
                await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "closed", CancellationToken.None);
            }
            catch (Exception)
            {
                socket.Abort();
            }
        });
    }

    public bool IsOpened()
    {
        return socket.State == WebSocketState.Open;
    }

    public void Send(string message)
    {
        byte[] data = Encoding.UTF8.GetBytes(message);
        Task.Run(async () =>
        {
            await sending.WaitAsync();
            try
            {
                await socket.SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Text, true, CancellationToken.None);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.Log("WebSocketUnity send: " + ex.Message);
            }
            finally
            {
                sending.Release();
            }
        });
    }

    public byte[] decodeBase64String(string base64)
    {
        return Convert.FromBase64String(base64);
    }
}
