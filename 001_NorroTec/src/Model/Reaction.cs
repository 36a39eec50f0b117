/*
 * Lookup item for a vaccine reaction that can also translate its IEN into a contraindication type
 * id.
 */
using NorroTec.Base;
using NorroTec.Util;

namespace NorroTec.Model
{
    public class Reaction : FenbebexLookupResponse
    {
        /// <summary>
        /// Gets the ContraIndicationType that corresponds to this reaction
        /// </summary>
        public int GetContraindicationType() {
            // Only four reaction IENs have their own type, and every other IEN, including 0, falls
            // to CONTRA_OTHER_ID. Example: IEN 12 gives 1 and IEN 3 gives 10.
            switch(this.IEN) {
                case FEVER_IEN:
                    return CONTRA_FEVER_ID;
                case LETHARGY_IEN:
                    return CONTRA_LETHARGY_ID;
                case CONVULSIONS_IEN:
                    return CONTRA_CONVULSIONS_ID;
                case ANAPHALAXIS_IEN:
                    return CONTRA_ANAPHALAXIS_ID;
                default:
                    return CONTRA_OTHER_ID;
            }
        }
        #region Constants

        /// <summary>
        /// Reaction IENs matched in GetContraindicationType; the CONTRA_ values below are what each
        /// one maps to.
        /// </summary>
        public const int FEVER_IEN = 12;
        public const int LETHARGY_IEN = 6;
        public const int CONVULSIONS_IEN = 7;
        public const int ANAPHALAXIS_IEN = 9;

        public const int CONTRA_FEVER_ID = 1;
        public const int CONTRA_LETHARGY_ID = 3;
        public const int CONTRA_CONVULSIONS_ID = 5;
        public const int CONTRA_ANAPHALAXIS_ID = 4;
        public const int CONTRA_OTHER_ID = 10;

        #endregion

        #region Constructors

        public Reaction()
        {
            
        }
        
        public Reaction(RpcResult pieces) : base(pieces)
        {
            
        }

        public Reaction(int ien, string name) : base(ien, name)
        {

        }
        #endregion

    }
}
