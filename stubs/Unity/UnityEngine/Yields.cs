// Stand-in for the Unity engine (UnityEngine.CoreModule): what a coroutine can yield, and WWW, the
// old web request that real file:// and http requests stand behind.
using System;
using System.Collections;
using System.IO;
using System.Threading.Tasks;
using UnityStandIn;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    /// <summary>A yield that holds its coroutine while keepWaiting is true.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float seconds;
        private float until = -1f;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }

        public override bool keepWaiting
        {
            get
            {
                if (until < 0)
                {
                    // The end time is fixed at the first check and then kept, so a reused instance
                    // does not wait again; Unity's resets it once a wait is over.
                    until = Engine.Now + seconds;
                }
                return Engine.Now < until;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !predicate(); }
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal bool done;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Task task;

        public bool isDone
        {
            get { return task == null || task.IsCompleted; }
        }
    }

    /// <summary>A GET of a file:// or http address, done on a worker thread.</summary>
    public class WWW : CustomYieldInstruction
    {
        private readonly Task<byte[]> task;

        public WWW(string url)
        {
            this.url = url;
            task = Web.Get(url);
        }

        public string url { get; private set; }

        public override bool keepWaiting
        {
            get { return !task.IsCompleted; }
        }

        public bool isDone
        {
            get { return task.IsCompleted; }
        }

        public string error
        {
            get { return task.IsFaulted ? task.Exception.InnerException.Message : null; }
        }

        public byte[] bytes
        {
            get { return task.IsCompletedSuccessfully ? task.Result : new byte[0]; }
        }

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(bytes); }
        }

        public Texture2D texture
        {
            get { return Texture2D.FromBytes(bytes); }
        }
    }
}
