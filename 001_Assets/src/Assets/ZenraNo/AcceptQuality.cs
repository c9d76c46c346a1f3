using UnityEngine;

namespace Assets.ZenraNo {
/// <summary>
/// Used to compare resolutions, and return a desired level based on resolution.
/// </summary>
public class AcceptQuality : MonoBehaviour
{
  // Max number pof resolution steps.
  const int qualityLevels = 4;
  public int targetHeight = 1536;


  void OnEnable() {
    UpdateQualityLevel();
  }

  void Test() {
    var resolutions = new int[] {320, 480, 600, 752, 768, 800, 1024, 1080, 1536, 2048};
    foreach (var res in resolutions) {
      Debug.Log(res + ": " + GetQualityLevel(res));
    }
  }

  void UpdateQualityLevel() {
    int qual = GetQualityLevel(Screen.currentResolution.height);
    QualitySettings.masterTextureLimit = qual;
  }

  /// <summary>
  /// Given device height (in pixels), returns desired quality level.
  /// </summary>
	int GetQualityLevel(int height) {
    // Max number of doublings, e.g. at level 3 textures will be 1/8 the original size.
    float ratio = ((float)targetHeight) / ((float)height);
    float logBase2 = Mathf.Log(ratio, 2);
    // E.g. 1536/768 = 2, log2 = 1, level 1 (half size); 1536/320 = 4.8, log2 ≈ 2.26, rounds to 2.
    int step = Mathf.RoundToInt(logBase2);
    // Screens taller than targetHeight give negative steps and clamp to 0, full size; never above
    // 3.
    return Mathf.Clamp(step, 0, qualityLevels-1);
	}
}
}//ns
