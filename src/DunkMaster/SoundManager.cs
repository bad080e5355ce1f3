/*
 * Keeps the music and effect switches in one SoundSaveData object. The save manager reaches that
 * object through GetData once RegisterSaveData has enrolled this instance, and SetData replaces
 * the whole object on load. GetData hands out the live object rather than a copy, so later setter
 * calls show up in it.
 */
using AFramework;
using UnityEngine;

namespace DunkMaster
{
    /// <summary>
    /// Sound settings, saved under "sound". This build has no audio output, so effects are silent.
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

        /// <summary>
        /// Both switches start on, so the settings have sound until saved data says otherwise.
        /// </summary>
        private SoundSaveData mData = new SoundSaveData();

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
            // Null or empty data resets both switches to on. Otherwise the JSON builds a fresh
            // object, so any field missing from the JSON keeps its SoundSaveData default instead
            // of the value the old object had.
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
