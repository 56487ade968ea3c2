using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class EnvPPV2 : MonoBehaviour 
{
	PostProcessVolume ppv = null;
    // Start is called before the first frame update
    void Start()
    {
        if (ppv == null)
            ppv = GetComponent<PostProcessVolume>();
    }

	public void SetPPV(PostProcessVolume ppv)
	{
		this.ppv = ppv;
	}

    // Update is called once per frame
    void Update()
    {
        // The profile is synced every fifth frame, so an environment change shows within five
        // frames. With no current setting the profile becomes null.
        if (Time.frameCount % 5 == 0 && ppv){
			if (XEnvironmentSetting.current && XEnvironmentSetting.current.toParameter != null) {
				ppv.profile = XEnvironmentSetting.current.toParameter.ppv2;
			}
			else{
				ppv.profile = null;
            }
        }
    }
}
