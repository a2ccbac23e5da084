/*
 * Holds the settings for drawing one gauge: a reading with its unit, display flags, and the
 * threshold tags that TryAddTag fills from text values.
 */
using System.Collections.Generic;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;

namespace Galvinia.TraceNetCloud.BlazorUI.Models
{
    public class GaugeDiagramObject
    {

        public GaugeDiagramType Type { get; set; }
        public string ParentDivId { get; set; }
        public string SvgId { get; set; }
        public float Reading { get; set; }
        public string Unit { get; set; }
        public bool Mirrored { get; set; } = false;
        public bool AllowNegativeReadings { get; set; } = true;
        public List<ThresholdTagObject> ThresholdTags { get; set; } = new List<ThresholdTagObject>();
        /// <summary>
        /// Adds a tag only when value parses as a float, and otherwise does nothing. When valueFunc
        /// is given, the parsed number goes through it first, so "10" with x =&gt; x * 2 stores 20.
        /// </summary>
        internal void TryAddTag(ThresholdType type, string label, string value, 
            System.Func<float, float> valueFunc = null)
        {
            if (float.TryParse(value, out var tmpFloat))
            {
                ThresholdTags.Add(new ThresholdTagObject
                {
                    Type = type.ToString(),
                    Label = label,
                    Value = valueFunc != null ? valueFunc.Invoke(tmpFloat) : tmpFloat
                });
            }
        }

    }
}
