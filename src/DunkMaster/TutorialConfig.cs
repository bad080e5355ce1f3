using System;
using System.Collections.Generic;
using UnityEngine;

namespace DunkMaster
{
    /// <summary>
    /// One record per tutorial id (see TutorialType): the hint shown while it runs, and whether a
    /// touch on the play area ends it (otherwise a TutorialButton click does).
    /// </summary>
    [CreateAssetMenu(menuName = "ScriptableObject/TutorialConfig")]
    public class TutorialConfig : ScriptableObject
    {
        [Serializable]
        public class TutorialRecord
        {
            public int Id;
            public string Hint;
            public bool EndByTouch;
        }

        public List<TutorialRecord> Record;
    }
}
