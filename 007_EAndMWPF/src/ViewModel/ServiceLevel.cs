/*
 * Holds one level of service within a service type, with its option list and its selection rules.
 * FromRpcResult builds it from a '^'-delimited line: piece 1 is the type IEN, 3 the IEN, 4 the
 * name and 5 the option count, converted with ToIntDef; piece 2 is not read. The view model sets
 * Parent and fills Options after loading.
 */
using System.Collections.Generic;
using System.Diagnostics;
using RENSAVIO.Common.Extensions;
using EAndMWPF.Util;

namespace EAndMWPF.ViewModel
{
    /// <summary>
    ///     <para>
    ///         Note regarding <see cref="IsSingleSelection" /> and <see cref="IsSingleSelectionForNewEstablished" />:
    ///         Some service levels contain options which are mutually exclusive.
    ///     </para>
    ///     <para>
    ///         <see cref="IsSingleSelection" />
    ///         When the user activates an option, any other activated option in this level is cleared.
    ///     </para>
    ///     <para>
    ///         <see cref="IsSingleSelectionForNewEstablished" />
    ///         When the user activates a New or Established option, any other activated New or Established
    ///         option in this level is cleared.
    ///     </para>
    /// </summary>
    [DebuggerDisplay("[{IEN}] {Name} ({AvailableOptionCount})")]
    public class ServiceLevel
    {
        /// <summary>
        /// Copied onto every option loaded for this level, making those options add-only.
        /// </summary>
        public bool AddOnly { get; set; }

        /// <summary>
        /// Levels where this is 0 are dropped by the view model before display.
        /// </summary>
        public int AvailableOptionCount { get; set; }

        public string IEN { get; set; }

        /// <summary>
        ///     See class description on <see cref="ServiceLevel" />
        /// </summary>
        public bool IsSingleSelection { get; set; }

        /// <summary>
        ///     See <see cref="IsSingleSelection" />
        /// </summary>
        public bool IsSingleSelectionForNewEstablished { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Filled once, when the level is first selected; a non-empty list means its options are
        /// already loaded.
        /// </summary>
        public List<EMOption> Options { get; } = new List<EMOption>();

        public ServiceType Parent { get; set; }

        /// <summary>
        /// The first level returned for a stop code uses this to pick the default tab.
        /// </summary>
        public string ServiceTypeIEN { get; set; }


        /// <summary>
        ///     Converts a delimited RPC result line into a <see cref="ServiceLevel" />
        /// </summary>
        public static ServiceLevel FromRpcResult(RpcResult result) =>
            new ServiceLevel
                {
                ServiceTypeIEN = result.P(1),
                IEN =            result.P(3),
                Name =           result.P(4),
                AvailableOptionCount = result.P(5).ToIntDef()
                };
    }
}
