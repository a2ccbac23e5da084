/*
 * Turns a three-level dictionary (pod name, then DTM name, then RTD name mapped to a Guid) into a
 * tree of RtdPod, Dtm and Rtd objects for display. Every node starts expanded and every RTD
 * unchecked. Each child records its parent's name, so an RTD can be traced to its DTM and a DTM to
 * its pod without walking back up the tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Galvinia.TraceNetCloud.BlazorUI.Models;
#pragma warning disable CS8618 // Non-nullable property must contain a non-null value when exiting constructor. Consider declaring as nullable.

public class RtdMappingsObject
{
    /// <summary>
    /// Output order follows the dictionaries' enumeration order, and an empty input gives an empty
    /// list. Example: {"P1": {"D1": {"R1": g}}} yields pod P1, holding DTM D1 (ParentName P1),
    /// holding RTD R1 with Id g and ParentName D1.
    /// </summary>
    public static List<RtdPod> SerializeToRtdPods(Dictionary<string, Dictionary<string, Dictionary<string, Guid>>> data)
    {
        var pods = new List<RtdPod>();

        foreach (var podEntry in data)
        {
            var rtdPod = new RtdPod
            {
                Name = podEntry.Key,
                Dtms = []
            };

            foreach (var dtmEntry in podEntry.Value)
            {
                var dtm = new Dtm
                {
                    ParentName = podEntry.Key,
                    Name = dtmEntry.Key,
                    Rtds = []
                };

                // Index and DuoId are not set here and keep their defaults of 0 and Guid.Empty.
                foreach (var rtd in dtmEntry.Value.Select(rtdEntry => new Rtd
                         {
                             ParentName = dtm.Name,
                             Name = rtdEntry.Key,
                             Id = rtdEntry.Value,
                             IsChecked = false
                         }))
                {
                    dtm.Rtds.Add(rtd);
                }

                rtdPod.Dtms.Add(dtm);
            }

            pods.Add(rtdPod);
        }

        return pods;
    }

    public class RtdPod
    {
        public string Name { get; set; }
        public bool IsExpanded { get; set; } = true;
        public List<Dtm> Dtms { get; set; }
    }

    public class Dtm
    {
        public string ParentName { get; set; }
        public string Name { get; set; }
        public bool IsExpanded { get; set; } = true;
        public List<Rtd> Rtds { get; set; }
    }


    public class Rtd
    {
        public int Index { get; set; }
        public string ParentName { get; set; }
        public string Name { get; set; }
        public Guid Id { get; set; }
        public Guid DuoId { get; set; }
        public bool IsChecked { get; set; }
    }

    public class Duo
    {
        public string ParentName { get; set; }
        public string Name { get; set; }
        public Guid Id { get; set; }
        public bool IsChecked { get; set; }
        public List<Rtd> Rtds { get; set; }
    }
}
