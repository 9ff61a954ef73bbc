/*
 * Holds a fixed table of eleven frequency segments in kHz. The table is keyed by segment numbers 1
 * to 11 and is built once by the static constructor before any member is used. Callers look a
 * segment up by its number, or find the one that contains a given frequency.
 */
using System.Collections.Generic;

namespace IxroLix.Hardware.ModernProtocol
{
    public class BandSegment
    {
        /// <summary>
        /// Shared by all lookups and filled only by GenerateSegments.
        /// </summary>
        private static Dictionary<int, BandSegment> _segments;
        private int _segmentId;
        private int _LowerFrequencyKhz;
        private int _UpperFrequencyKhz;

        static BandSegment()
        {
            GenerateSegments();
        }

        /// <summary>
        /// Private, so the only instances are the eleven in the table.
        /// </summary>
        private BandSegment(int SegmentID, int LowerFrequency, int UpperFrequency)
        {
            _segmentId = SegmentID;
            _LowerFrequencyKhz = LowerFrequency;
            _UpperFrequencyKhz = UpperFrequency;
        }

        public int SegmentID
        {
            get { return _segmentId; }
        }

        public int LowerFrequency
        {
            get { return _LowerFrequencyKhz; }
        }

        public int UpperFrequency
        {
            get { return _UpperFrequencyKhz; }
        }

        public static BandSegment GetSegment(int SegmentID)
        {
            // An unknown number, such as 0 or 12, throws KeyNotFoundException from the dictionary
            // indexer.
            return _segments[SegmentID];
        }

        public static BandSegment GetSegmentFromFrequency(int FrequencyKhz)
        {
            // Bounds are inclusive, so 7000 and 7300 both match segment 4, while 2500 falls
            // between segments and returns null. The ranges do not overlap, so at most one segment
            // can match.
            foreach (KeyValuePair<int, BandSegment> kvp in _segments)
            {
                if (FrequencyKhz >= kvp.Value.LowerFrequency && FrequencyKhz <= kvp.Value.UpperFrequency)
                    return kvp.Value;
            }
            return null;
        }

        private static void GenerateSegments()
        {
            _segments = new Dictionary<int, BandSegment>();
            _segments.Add(1, new BandSegment(1, 1800, 2000));
            _segments.Add(2, new BandSegment(2, 3500, 4000));
            _segments.Add(3, new BandSegment(3, 5060, 5450));
            _segments.Add(4, new BandSegment(4, 7000, 7300));
            _segments.Add(5, new BandSegment(5, 10100, 10150));
            _segments.Add(6, new BandSegment(6, 14000, 14350));
            _segments.Add(7, new BandSegment(7, 18068, 18168));
            _segments.Add(8, new BandSegment(8, 21000, 21450));
            _segments.Add(9, new BandSegment(9, 24890, 24990));
            _segments.Add(10, new BandSegment(10, 28000, 29700));
            _segments.Add(11, new BandSegment(11, 50000, 54000));
        }
    }
}
