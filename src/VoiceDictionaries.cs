/*
 * Loads a card's voice file names from its master parameters into per-situation dictionaries and
 * derives a voice ID from the first usable name. The constructor fills the dictionaries, then
 * GetVoiceId tries them in a fixed priority. Each attempt goes through GetVoiceIDBeforeUnderBar,
 * which keeps the text before the first underscore. GetNormalPlayVoices returns a filtered copy of
 * the play voice names.
 */
using System.Collections.Generic;
using System.Linq;
using Wizard;
using Wizard.Battle;

public class VoiceDictionaries
{
    public VoiceDictionary playVoices;
    public VoiceDictionary evoVoices;
    public VoiceDictionary atkVoices;
    public VoiceDictionary evoAtkVoices;
    public VoiceDictionary destroyVoices;
    public VoiceDictionary evoDestroyVoices;
    public List<VoiceDictionary> skillVoices;
    public List<VoiceDictionary> evoSkillVoices;
    public List<VoiceDictionary> attachSkillVoices;

    public string VoiceId { get; private set; }

    private const string UNDER_BAR = "_";
    
    public VoiceDictionaries(int cardId, CardMaster.CardMasterId cardMasterId)
    {
        var param = CardMaster.GetInstance(cardMasterId).GetCardParameterFromId(cardId);

        // With no parameter every dictionary field stays null, which is why VoiceId is only
        // computed in the non-null case.
        if (param != null)
        {
            VoiceDictionary.SettingVoiceData(ref playVoices, param.PlayVoice != null ? param.PlayVoice : "");
            VoiceDictionary.SettingVoiceData(ref evoVoices, param.EvoVoice != null ? param.EvoVoice : "");
            // The two-ref overloads fill both the normal and the evo dictionary from one parameter
            // string.
            VoiceDictionary.SettingVoiceData(ref atkVoices, ref evoAtkVoices, param.AtkVoice != null ? param.AtkVoice : "");
            VoiceDictionary.SettingVoiceData(ref destroyVoices, ref evoDestroyVoices, param.DestroyVoice != null ? param.DestroyVoice : "");
            VoiceDictionary.SettingVoiceDataList(out skillVoices, out evoSkillVoices, param.SkillVoice != null ? param.SkillVoice : "");
        }

        // Always empty at construction, so it adds nothing to the VoiceId computed just below.
        attachSkillVoices = new List<VoiceDictionary>();
        VoiceId = param != null ? GetVoiceId() : "";
    }

    private bool GetVoiceIDBeforeUnderBar(VoiceDictionary dic, ref string retVoiceID)
    {
        var allVoiceList = dic.GetAllVoiceList();
        // An empty list, or a null or empty first entry, means no ID, and retVoiceID is left
        // untouched.
        if(allVoiceList.Length == 0)
        {
            return false;
        }
        if(string.IsNullOrEmpty(allVoiceList[0]))
        {
            return false;
        }

        // Entries equal to StringUtil.NONE are skipped; if all of them are, the result is null and
        // no ID is returned.
        var voice = allVoiceList.FirstOrDefault(v => v != StringUtil.NONE);
        if(voice != null)
        {
            // For "abc_01" this yields "abc", while a name without an underscore is returned
            // whole.
            retVoiceID = voice.Split(new []{UNDER_BAR}, System.StringSplitOptions.None)[0];
            return true;
        }
        return false;
    }

    private bool GetVoiceIDListBeforeUnderBar(List<VoiceDictionary> dicList, ref string retVoiceID)
    {
        // Stops at the first dictionary in list order that yields an ID, and a null or empty list
        // yields none.
        if(dicList != null && dicList.Count > 0)
        {
            for(int i = 0; i < dicList.Count; i++)
            {
                if(GetVoiceIDBeforeUnderBar(dicList[i], ref retVoiceID))
                {
                    return true;
                }
            }
        }
        return false;
    }

    private string GetVoiceId()
    {
        string retVoiceID = "";
        // Priority is playVoices, evoVoices, atkVoices, evoAtkVoices, destroyVoices and
        // evoDestroyVoices, then the skillVoices, evoSkillVoices and attachSkillVoices lists; the
        // first success wins.
        if (GetVoiceIDBeforeUnderBar(this.playVoices, ref retVoiceID))
        {
            return retVoiceID;
        }
        else if (GetVoiceIDBeforeUnderBar(this.evoVoices, ref retVoiceID))
        {
            return retVoiceID;
        }
        else if (GetVoiceIDBeforeUnderBar(this.atkVoices, ref retVoiceID))
        {
            return retVoiceID;
        }
        else if (GetVoiceIDBeforeUnderBar(this.evoAtkVoices, ref retVoiceID))
        {
            return retVoiceID;
        }
        else if (GetVoiceIDBeforeUnderBar(this.destroyVoices, ref retVoiceID))
        {
            return retVoiceID;
        }
        else if (GetVoiceIDBeforeUnderBar(this.evoDestroyVoices, ref retVoiceID))
        {
            return retVoiceID;
        }
        else if (GetVoiceIDListBeforeUnderBar(this.skillVoices, ref retVoiceID))
        {
            return retVoiceID;
        }
        else if (GetVoiceIDListBeforeUnderBar(this.evoSkillVoices, ref retVoiceID))
        {
            return retVoiceID;
        }
        else if (GetVoiceIDListBeforeUnderBar(this.attachSkillVoices, ref retVoiceID))
        {
            return retVoiceID;
        }
        return "";
    }

    public List<string> GetNormalPlayVoices()
    {
        // ToList makes a new list, so the rewrites and removals below never touch the dictionary;
        // a null playVoices gives an empty list.
        var fileNameList = this.playVoices != null ? this.playVoices.GetAllVoiceList().ToList() : new List<string>();
        var delIndexList = new List<string>();

        for(int i = 0;i < fileNameList.Count; i++)
        {
            var fileName = fileNameList.ElementAt(i);
            // Names with a "_ub", "_sb" or "_ssb" marker but without its "p" variant are rewritten
            // or dropped, and all other names pass through unchanged.
            if(fileName.Contains("_ub") || fileName.Contains("_sb") || fileName.Contains("_ssb"))
            {
                if(!fileName.Contains("_ubp") && !fileName.Contains("_sbp") && !fileName.Contains("_ssbp"))
                {
                    // An "l" variant loses its l, so "x_ubl" becomes "x_ub", while a plain "x_ub"
                    // is dropped.
                    if(fileName.Contains("_ubl"))
                    {
                        fileNameList[i] = fileNameList[i].Replace("_ubl", "_ub");
                    }
                    else if(fileName.Contains("_sbl"))
                    {
                        fileNameList[i] = fileNameList[i].Replace("_sbl", "_sb");
                    }
                    else if(fileName.Contains("_ssbl"))
                    {
                        fileNameList[i] = fileNameList[i].Replace("_ssbl", "_ssb");
                    }
                    else
                    {
                        delIndexList.Add(fileName);
                    }
                }
            }
        }

        // Removal waits until after the loop so indices stay valid, and Remove drops the first
        // match once for each time a name was added.
        foreach(var fileName in delIndexList)
        {
            fileNameList.Remove(fileName);
        }

        return fileNameList;
    }
}
