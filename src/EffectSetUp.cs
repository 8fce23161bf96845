/*
 * When the GameMgr singleton exists, Start asks its effect manager to set UI particle shaders on
 * this object using the battle and field flags. The callback sets isFinished, and the returned
 * asset keys are kept so OnDestroy can remove that asset group.
 */
using System.Collections.Generic;
using  UnityEngine;

public class EffectSetUp : MonoBehaviour
{
    private List<string> _loadAssetList = new List<string>();

    public bool isBattle;
    public bool isField;
    public bool isFinished;
	void Start()
    {
        if(GameMgr.GetIns() != null)
        {
            gameObject.SetActive(true);
            _loadAssetList.AddRange(GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(gameObject, () =>
            {
                isFinished = true;
            }, isBattle, isField));
            
        }			
	}
    void OnDestroy()
    {
        Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_loadAssetList);
    }
}
