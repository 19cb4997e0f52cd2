/// <summary>
/// Contract pairing FillDataToSave for saving with ApplyLoadedData for loading.
/// </summary>
public interface ISaved
{
    void FillDataToSave();
    void ApplyLoadedData();
}
