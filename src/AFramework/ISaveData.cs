namespace AFramework
{
    /// <summary>
    /// Something SaveGameManager saves under a key: GetData is written as JSON, and SetData gets
    /// that JSON back on load, or an empty string when nothing was saved yet.
    /// </summary>
    public interface ISaveData
    {
        object GetData();
        void SetData(string data);
        void RegisterSaveData();
    }
}
