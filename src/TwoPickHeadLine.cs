/*
 * Fills the 2pick headline with the three payment options: ticket, rupee and crystal. Each row
 * gets a currency name, a shared "Shop_0044" title for the held amount, the player's current count
 * and the 2pick cost formatted through a system text entry. Unlike the competition headline, it
 * never hides a row, and it rewrites everything each time it is enabled.
 */
using UnityEngine;

/// <summary>
/// 2Pick用ヘッドライン表示
/// </summary>
public class TwoPickHeadLine : MonoBehaviour 
{
    [SerializeField]
    UILabel TicketName;
    [SerializeField]
    UILabel TicketNumTitle;
    [SerializeField]
    UILabel TicketNum;
    [SerializeField]
    UILabel TicketCost;

    [SerializeField]
    UILabel RupyName;
    [SerializeField]
    UILabel RupyNumTitle;
    [SerializeField]
    UILabel RupyNum;
    [SerializeField]
    UILabel RupyCost;

    [SerializeField]
    UILabel CrystalName;
    [SerializeField]
    UILabel CrystalNumTitle;
    [SerializeField]
    UILabel CrystalNum;
    [SerializeField]
    UILabel CrystalCost;


    /// <summary>
    /// No label is null-checked, so every serialized label must be assigned in the inspector.
    /// </summary>
    private void OnEnable()
    {
        // A zero cost is still shown as a formatted zero, because none of the rows is hidden.
        int ticketCost = Wizard.Data.ArenaData.TwoPickData.ticketCost;
        int rupyCost = Wizard.Data.ArenaData.TwoPickData.rupyCost;
        int crystalCost = Wizard.Data.ArenaData.TwoPickData.crystalCost;

        var st = Wizard.Data.SystemText;

        TicketName.text 	= st.Get("Common_0114");
        TicketNumTitle.text = st.Get("Shop_0044");
        TicketNum.text 		= Wizard.PlayerStaticData.UserChallengeTicketNum.ToString();
        // The cost is the only format argument. For example, ticketCost 1 supplies "1" to
        // "Arena_0045".
        TicketCost.text 	= st.Get("Arena_0045", 
            new string[] {
                ticketCost.ToString()
            }
        );

        RupyName.text 		= st.Get("Common_0115");
        RupyNumTitle.text 	= st.Get("Shop_0044");
        RupyNum.text 		= Wizard.PlayerStaticData.UserRupyCount.ToString();
        // Rupee costs use the "Arena_0047" entry, while crystal costs below use "Arena_0046".
        RupyCost.text 		= st.Get("Arena_0047", 
            new string[] {
                rupyCost.ToString()
            }
        );

        CrystalName.text 		= st.Get("Common_0201");
        CrystalNumTitle.text 	= st.Get("Shop_0044");
        // The crystal balance is read from the same player data as in CompetitionHeadLine.
        CrystalNum.text 		= Wizard.PlayerStaticData.UserCrystalCount.ToString();
        CrystalCost.text   		= st.Get("Arena_0046", 
            new string[] {
                crystalCost.ToString()
            }
        );
    }
}
