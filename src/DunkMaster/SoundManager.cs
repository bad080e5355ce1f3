using AFramework;
using UnityEngine;

namespace DunkMaster
{
    /// <summary>
    /// Sound settings, saved under "sound". No audio is played here: PlaySFX only records the last
    /// effect played, and only while sound effects are on.
    /// </summary>
    public class SoundManager : SingletonMono<SoundManager>, ISaveData
    {
        public enum SOUND_SFX
        {
            SFX_BTN,
            THROW,
            GOAL,
            DUNK_EXPLODE,
        }

        [System.Serializable]
        public class SoundSaveData
        {
            public int SAVE_VERSION = 1;
            public bool MusicOn = true;
            public bool SFXOn = true;
        }

        private SoundSaveData mData = new SoundSaveData();

        /// <summary>
        /// Number of effects played so far, and the last one.
        /// </summary>
        public int SFXPlayCount { get; private set; }
        public SOUND_SFX LastSFX { get; private set; }

        public bool MusicState
        {
            get { return mData.MusicOn; }
        }

        public bool SFXState
        {
            get { return mData.SFXOn; }
        }

        public void SetMusicState(bool state)
        {
            mData.MusicOn = state;
        }

        public void SetSFXState(bool state)
        {
            mData.SFXOn = state;
        }

        public void PlaySFX(SOUND_SFX sfx)
        {
            if (!mData.SFXOn)
            {
                return;
            }
            LastSFX = sfx;
            SFXPlayCount++;
        }

        #region Save & Load
        public object GetData()
        {
            return mData;
        }

        public void RegisterSaveData()
        {
            Singleton<SaveGameManager>.instance.RegisterMandatoryData("sound", this);
        }

        public void SetData(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                mData = new SoundSaveData();
            }
            else
            {
                mData = JsonUtility.FromJson<SoundSaveData>(data);
            }
        }
        #endregion
    }
}
