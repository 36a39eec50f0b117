/*
 * Matches the security keys and user parameters that were checked against the server's positional
 * answers. In each string the first '^' piece holds '|'-separated keys or their flags and the
 * second holds parameter names or their "has~class" answers, and the i-th answer belongs to the
 * i-th name. Results are then queried through HasKey, HasParameter and FindParameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENSAVIO.Common.Extensions;

namespace NorroTec.Model {
    public class SecurityKeyCheck
    {
        public IReadOnlyList<string> MissingKeys { get; }
        public IReadOnlyList<string> PresentKeys { get; }
        public IReadOnlyList<RpmsUserParameter> UserParameters { get; }

        public SecurityKeyCheck(string securityChecks, string response)
        {
            var missing = new List<string>();
            var present = new List<string>();
            var parameters = new List<RpmsUserParameter>();


            var xinRes = securityChecks.Piece(1, "^");
            var paramRes = securityChecks.Piece(2, "^");

            _keysChecked = xinRes.Split(ValueSeparator, StringSplitOptions.RemoveEmptyEntries);
            var paramsChecked = paramRes.Split(ValueSeparator, StringSplitOptions.RemoveEmptyEntries);


            var xpiRes = response.Piece(1, "^");
            var ppiRes = response.Piece(2, "^");

            var splitXpi = xpiRes.Split(ValueSeparator, StringSplitOptions.RemoveEmptyEntries);
            var splitPpi = ppiRes.Split(ValueSeparator, StringSplitOptions.RemoveEmptyEntries);

            // A flag of "1" marks the key present and anything else marks it missing. Example:
            // checks "A|B^P" with answer "1|0^0~X" give A present, B missing, and P held through
            // class X.
            for(var i = 0; i < splitXpi.Length; ++i) {
                if (splitXpi[i] == "1")
                    present.Add(_keysChecked[i]);
                else
                    missing.Add(_keysChecked[i]);
            }

            for(var i = 0; i < paramsChecked.Length; ++i)
                parameters.Add(new RpmsUserParameter(paramsChecked[i], splitPpi[i]));

            this.MissingKeys = missing.AsReadOnly();
            this.PresentKeys = present.AsReadOnly();
            this.UserParameters = parameters.AsReadOnly();
        }

        /// <summary>
        /// Returns null when the parameter was not among those checked.
        /// </summary>
        public RpmsUserParameter FindParameter(string parameter) {
            return UserParameters.FirstOrDefault(x => x.ParameterName == parameter);
        }

        /// <summary>
        /// Throws for a key outside the checked list, so a key the user lacks is told apart from
        /// one that was never asked about.
        /// </summary>
        public bool HasKey(string key) {
            if(!_keysChecked.Contains(key))
                throw new ArgumentException("The security key '" + key + "' was not checked for.");

            return PresentKeys.Any(x => x == key);
        }

        /// <summary>
        /// True when the user holds the parameter directly or a non-blank class is reported for it.
        /// </summary>
        public bool HasParameter(string parameter) {
            var found = UserParameters.FirstOrDefault(x => x.ParameterName == parameter);
            if(found == null)
                throw new ArgumentException("The parameter '" + parameter + "' was not checked for.");

            return found.UserHasParameter || found.HasClassWithParameter;
        }


        private static readonly char[] ValueSeparator = { '|' };

        private string[] _keysChecked;

        public class RpmsUserParameter
        {
            public string ClassWithParameter { get; }
            public bool HasClassWithParameter => !string.IsNullOrWhiteSpace(this.ClassWithParameter);
            public string ParameterName { get; }
            public bool UserHasParameter { get; }

            /// <summary>
            /// The answer's first '~' piece equal to "1" means the user holds the parameter; the
            /// second piece names the class, if any.
            /// </summary>
            public RpmsUserParameter(string parameterName, string parameterResponse)
            {
                this.ParameterName = parameterName;

                this.UserHasParameter = parameterResponse.Piece(1, "~") == "1";
                this.ClassWithParameter = parameterResponse.Piece(2, "~");
            }

        }
    }
}
