/*
 * Builds the favourite-update request for one item kind: the constructor picks the API type from
 * the kind, and SetParameter stores the added and removed ids.
 */
using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
    /// <summary>
    /// Sends which emblems, titles or sleeves were added to and removed from the favourites.
    /// </summary>
    public class FavoriteTask : BaseTask
    {
        public enum Kind
        {
            EMBLEM,
            DEGREE,
            SLEEVE,
        }

        public class FavoriteTaskParam : BaseParam
        {
            public long[] add_favorite_list;
            public long[] remove_favorite_list;
        }

        public Kind TaskKind { get; private set; }

        public FavoriteTask(Kind kind)
        {
            TaskKind = kind;
            // DEGREE and SLEEVE get their own APIs; EMBLEM and any other value use the emblem API.
            switch (kind)
            {
                case Kind.DEGREE:
                    type = ApiType.Type.DegreeFavorite;
                    break;
                case Kind.SLEEVE:
                    type = ApiType.Type.SleeveFavorite;
                    break;
                default:
                    type = ApiType.Type.EmblemFavorite;
                    break;
            }
        }

        public void SetParameter(IEnumerable<long> added, IEnumerable<long> removed)
        {
            // Both sequences are copied into arrays at once, so later changes to the caller's
            // collections are not sent.
            Params = new FavoriteTaskParam
            {
                add_favorite_list = added.ToArray(),
                remove_favorite_list = removed.ToArray(),
            };
        }
    }
}
