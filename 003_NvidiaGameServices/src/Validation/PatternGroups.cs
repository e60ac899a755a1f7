/*
 * Holds how many of a set of regex patterns a password must match, as read from JSON, and compiles
 * those patterns on demand.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace Nvidia.GameServices.Validation
{
    public class PatternGroups
    {
        [JsonProperty( "required" )]
        public int Required { get; set; }

        [JsonProperty( "patterns" )]
        public string[] Patterns { get; set; }

        private IList<Regex> _compiledPatterns;

        /// <summary>
        /// Built once on first read, in Patterns order, so Patterns must be non-null at that point
        /// and later edits to it are ignored.
        /// </summary>
        public IList<Regex> CompiledPatterns
        {
            get
            {
                if ( _compiledPatterns == null )
                {
                    _compiledPatterns = new List<Regex>( Patterns.Length );

                    foreach ( var pattern in Patterns )
                    {
                        _compiledPatterns.Add( new Regex( pattern, RegexOptions.Compiled | RegexOptions.Singleline ) );
                    }
                }

                return _compiledPatterns;
            }
        }
    }
}
