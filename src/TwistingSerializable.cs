/*
 * Save contract: OnSave writes state into SaveData, and LoadData reads it back.
 */
using Newtonsoft.Json.Linq;

public interface TwistingSerializable
{
    JObject SaveData { get; set; }
    void OnSave();
    void LoadData();
}
