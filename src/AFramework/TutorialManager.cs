using System;
using System.Collections.Generic;
using DunkMaster;
using UnityEngine;
using UnityEngine.UI;

namespace AFramework
{
    /// <summary>
    /// Runs one tutorial at a time: shows its hint from Config/TutorialConfig and ends it on the
    /// kind of input its record names, a touch (OnTouch) or a TutorialButton click. Completed ids
    /// are saved under "tutorial".
    /// </summary>
    public class TutorialManager : SingletonMono<TutorialManager>, ISaveData
    {
        [Serializable]
        public class TutorialSaveData
        {
            public int SAVE_VERSION = 1;
            public List<int> CompletedList = new List<int>();
        }

        private class TutorialRequest
        {
            public int Id;
            public Action OnStart;
            public Action OnComplete;
            public Action[] StepActions;
        }

        public Text HintText;

        private TutorialSaveData mData = new TutorialSaveData();
        private TutorialConfig mConfig;
        private TutorialRequest mCurrent;
        private List<TutorialRequest> mWaiting = new List<TutorialRequest>();

        public bool OnTutorial
        {
            get { return mCurrent != null; }
        }

        #region IMPLEMENT SAVE DATA
        public object GetData()
        {
            return mData;
        }

        public void SetData(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                mData = new TutorialSaveData();
            }
            else
            {
                mData = JsonUtility.FromJson<TutorialSaveData>(data);
            }
        }

        public void RegisterSaveData()
        {
            SaveGameManager.instance.RegisterMandatoryData("tutorial", this);
        }
        #endregion

        private void Awake()
        {
            // The hint shows only while a tutorial runs.
            if (HintText != null)
            {
                HintText.gameObject.SetActive(false);
            }
        }

        public bool IsCompleteTutorial(int id)
        {
            return mData.CompletedList.Contains(id);
        }

        /// <summary>
        /// Starts the tutorial: shows its hint, then runs onStart and every step action in order.
        /// While another one runs it waits and starts when that one ends. A tutorial that is
        /// complete, running or already waiting is ignored. onComplete runs when it ends.
        /// </summary>
        public void TriggerTutorial(int id, Action onStart = null, Action onComplete = null, Action[] stepActions = null)
        {
            if (IsCompleteTutorial(id) || (mCurrent != null && mCurrent.Id == id) || mWaiting.Exists(r => r.Id == id))
            {
                return;
            }

            TutorialRequest request = new TutorialRequest
            {
                Id = id,
                OnStart = onStart,
                OnComplete = onComplete,
                StepActions = stepActions,
            };
            // Also waits behind a queue being started from an onComplete, so the order holds.
            if (mCurrent != null || mWaiting.Count > 0)
            {
                mWaiting.Add(request);
                return;
            }
            StartTutorial(request);
        }

        /// <summary>
        /// A touch on the play area; ends the running tutorial when a touch is what ends it.
        /// </summary>
        public void OnTouch()
        {
            if (mCurrent != null && GetRecord(mCurrent.Id).EndByTouch)
            {
                CompleteCurrent();
            }
        }

        /// <summary>
        /// A TutorialButton click; ends the running tutorial when a button is what ends it.
        /// </summary>
        public void OnTutorialButtonClick()
        {
            if (mCurrent != null && !GetRecord(mCurrent.Id).EndByTouch)
            {
                CompleteCurrent();
            }
        }

        private void StartTutorial(TutorialRequest request)
        {
            mCurrent = request;
            HintText.text = GetRecord(request.Id).Hint;
            HintText.gameObject.SetActive(true);

            if (request.OnStart != null)
            {
                request.OnStart();
            }
            if (request.StepActions != null)
            {
                for (int i = 0; i < request.StepActions.Length; ++i)
                {
                    request.StepActions[i]();
                }
            }
        }

        private void CompleteCurrent()
        {
            TutorialRequest done = mCurrent;
            mData.CompletedList.Add(done.Id);
            SaveGameManager.instance.Save(true, true);
            mCurrent = null;
            HintText.text = "";
            HintText.gameObject.SetActive(false);

            if (done.OnComplete != null)
            {
                done.OnComplete();
            }

            while (mCurrent == null && mWaiting.Count > 0)
            {
                TutorialRequest next = mWaiting[0];
                mWaiting.RemoveAt(0);
                if (!IsCompleteTutorial(next.Id))
                {
                    StartTutorial(next);
                }
            }
        }

        /// <summary>
        /// An id missing from the config gets an empty hint and ends on a button click.
        /// </summary>
        private TutorialConfig.TutorialRecord GetRecord(int id)
        {
            if (mConfig == null)
            {
                mConfig = Resources.Load<TutorialConfig>("Config/TutorialConfig");
            }
            TutorialConfig.TutorialRecord record = mConfig.Record.Find(r => r.Id == id);
            return record ?? new TutorialConfig.TutorialRecord { Id = id, Hint = "" };
        }
    }
}
