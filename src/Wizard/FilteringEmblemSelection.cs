/*
 * Adapts the image selection to emblems: it supplies the EMBLEM favorite kind and a button text
 * id, and reads and writes favorites through Master.EmblemMgr using the long ids unchanged.
 */
using System.Collections.Generic;

using static Wizard.Data;
// using Data.Master;  (no such namespace; EmblemMgr below is Master.EmblemMgr)

namespace Wizard{
	public class FilteringEmblemSelection : FilteringImageSelection {
		// MARK: Member overrides


        protected override FavoriteTask.Kind TaskKind {
            get { return FavoriteTask.Kind.EMBLEM; }
        }


        protected override string SelectionButtonTextId {
            get { return "Profile_0047"; }
        }

        protected override void UpdateFavoriteFlag( IEnumerable<long> added, IEnumerable<long> removed )
        {
            // Removals run after additions, so an id listed in both ends up not favorite.
            foreach ( long item in added ) {
                Master.EmblemMgr.SetFavorite(item, true);
            }

            foreach ( long item in removed ) {
                Master.EmblemMgr.SetFavorite(item, false);
            }
        }


        protected override IEnumerable<long> GetFavorites()
        {
            return Master.EmblemMgr.GetFavorites();
        }
    } 
}
