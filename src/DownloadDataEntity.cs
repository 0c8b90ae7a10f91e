/// <summary>
/// One file of the local data: its path relative to the data folder, its size, and whether it is
/// loaded in the first batch.
/// </summary>
public class DownloadDataEntity
{
    public string FullName;
    public int Size;
    public bool IsFirstData;
}
