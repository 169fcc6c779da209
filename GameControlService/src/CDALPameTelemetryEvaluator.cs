/*
 * Decides from live telemetry snapshots whether a race is running and which car is driven. Each
 * evaluator receives snapshots through EventDataArrived and keeps the latest one. IsGameRunning,
 * FilteredCarId and FilteredCarIdLong read that stored state, and they return false or an empty
 * string until the first snapshot arrives. Some evaluators rely on the snapshot's IsInGame flag;
 * others sample FrameID over a time window and treat a changing frame as running. Car ids are
 * normalised by CDALPEvaluatorHelper so that punctuation and spacing do not matter, and
 * CDALPEvaluatorFactory picks the evaluator for a game id pair.
 */
using GameControlService.Features;
using GameControlService.Features.GameTelemetry;
using LogHelper;
using System;
using System.Text.RegularExpressions;

namespace GameControlService
{
    /// <summary>
    /// Decides the running state only from the IsInGame flag of the most recent snapshot and
    /// reports that snapshot's car ids with special characters stripped. It keeps no history, so
    /// each new snapshot fully replaces the previous answer.
    /// </summary>
    public class SimpleCDALPEvaluator : ICDALPGameTelemetryEvaluator
    {
        /// <summary>
        /// Latest snapshot handed in by EventDataArrived. It stays null until the first one
        /// arrives, which is why every query below checks it first.
        /// </summary>
        private GTDataInfo _CurrentData = null;
        public SimpleCDALPEvaluator(bool ForceCDALP = false) : base(ForceCDALP)
        {
            LOGGER.Trace(LOG_LEVEL.CDALP, "SimpleCDALPEvaluator() constructor");
        }

        public override string FilteredCarId()
        {
            if (_CurrentData == null)
            {
                return "";
            }
            LOGGER.Trace(LOG_LEVEL.CDALP, "SimpleCDALPEvaluator::FilteredCarId _CurrentData.CarId: " + _CurrentData.CarId);
            return CDALPEvaluatorHelper.RemoveSpecialCases(_CurrentData.CarId);
        }

        public override string FilteredCarIdLong()
        {
            if (_CurrentData == null)
            {
                return "";
            }
            return CDALPEvaluatorHelper.RemoveSpecialCases(_CurrentData.CarIdLong);

        }

        public override bool IsGameRunning()
        {

            if (_CurrentData == null)
            {
                return false;
            }
            LOGGER.Trace(LOG_LEVEL.CDALP, "SimpleCDALPEvaluator::IsGameRunning _CurrentData.IsInGame: " + _CurrentData.IsInGame);
            return _CurrentData.IsInGame;
        }

        /// <summary>
        /// Only stores the reference; all filtering is deferred to the query methods, so a snapshot
        /// is cheap to accept.
        /// </summary>
        public override void EventDataArrived(global::GameControlService.Features.GTDataInfo Data)
        {
            _CurrentData = Data;
        }

    }   // public class SimpleCDALPEvaluator : ICDALPGameTelemetryEvaluator


    /// <summary>
    /// Shared normalisation used by most evaluators, so that car ids compare the same regardless of
    /// punctuation or spacing.
    /// </summary>
    public static  class CDALPEvaluatorHelper
    {
        public static string RemoveSpecialCases(string CarID)
        {
            // Each listed punctuation character is first turned into a space. This includes the
            // double quote, doubled inside the verbatim string, and the trailing hyphen, which is
            // literal because it ends the class.
            string pattern = @"[\~#%&*{}()/:<>?|""-]";
            string replacement = " ";
            Regex rgx = new Regex(pattern);
            // Regex.Replace throws ArgumentNullException on a null input, so CarID must be
            // non-null here.
            var res1 = rgx.Replace(CarID, replacement);
            // Then all whitespace is removed, the original spaces as well as the inserted ones.
            // For example, "Car-A/B #1" becomes "Car A B  1" and then "CarAB1".
            return Regex.Replace(res1, @"\s+", "");
        }
    }

    /// <summary>
    /// Behaves like SimpleCDALPEvaluator without the trace logging: the running state comes from
    /// the latest snapshot's IsInGame, and the car ids are filtered.
    /// </summary>
    public class ComplexCarIDCDALPEvaluator : ICDALPGameTelemetryEvaluator
    {
        private GTDataInfo _CurrentData = null;
        public ComplexCarIDCDALPEvaluator(bool ForceCDALP = false) : base(ForceCDALP)
        {
            LOGGER.Trace(LOG_LEVEL.CDALP, "ComplexCarIDCDALPEvaluator() constructor");
        }

        public override void EventDataArrived(Features.GTDataInfo GTData)
        {
            _CurrentData = GTData;
        }

        public override string FilteredCarId()
        {
            if (_CurrentData == null)
            {
                return "";
            }
            return CDALPEvaluatorHelper.RemoveSpecialCases(_CurrentData.CarId);
        }
        public override string FilteredCarIdLong()
        {
            if (_CurrentData == null)
            {
                return "";
            }
            return CDALPEvaluatorHelper.RemoveSpecialCases(_CurrentData.CarIdLong);
        }

        public override bool IsGameRunning()
        {
            if (_CurrentData == null)
            {
                return false;
            }
            return _CurrentData.IsInGame;
        }
    }   // public class ComplexCarIDCDALPEvaluator : ICDALPGameTelemetryEvaluator
    /// <summary>
    /// Judges the running state by whether FrameID moves between sample points instead of using an
    /// IsInGame flag. Car ids are still filtered from the latest snapshot.
    /// </summary>
    public class FrameIDCDALPEvaluator : ICDALPGameTelemetryEvaluator
    {
        /// <summary>
        /// Minimum gap between two comparisons. Updates arriving inside this window only refresh
        /// the current snapshot.
        /// </summary>
        private const int SampleTimeInMs = 500;
        GTDataInfo _LastSampledData = null;
        GTDataInfo _CurrentData = null;
        /// <summary>
        /// Result of the last comparison. It changes only at sample points, so it can lag the game
        /// by up to one window.
        /// </summary>
        bool _IsGameRunning = false;
        /// <summary>
        /// MinValue makes the very first update count as a sample point.
        /// </summary>
        DateTime _LastSampleTime = DateTime.MinValue;

        public FrameIDCDALPEvaluator(bool ForceCDALP = false) : base(ForceCDALP)
        {
            LOGGER.Trace(LOG_LEVEL.CDALP, "FrameIDCDALPEvaluator() constructor");
        }

        public override string FilteredCarId()
        {
            if (_CurrentData == null)
            {
                return "";
            }
            return CDALPEvaluatorHelper.RemoveSpecialCases(_CurrentData.CarId);
        }

        public override string FilteredCarIdLong()
        {
            if (_CurrentData == null)
            {
                return "";
            }
            return CDALPEvaluatorHelper.RemoveSpecialCases(_CurrentData.CarIdLong);
        }

        /// <summary>
        /// Reports the sampled flag rather than the snapshot's IsInGame, and false until any data
        /// has arrived.
        /// </summary>
        public override bool IsGameRunning()
        {
            if (_CurrentData == null)
            {
                return false;
            }
            return _IsGameRunning;
        }

        /// <summary>
        /// At each sample point the new FrameID is compared with the reference snapshot, and the
        /// reference then becomes the snapshot received just before this one. Trace: the first
        /// update seeds the reference with itself, so the frames are equal and the result is false.
        /// The reference is then set to the still-null current snapshot, so the next update reseeds
        /// it, and the first later sample with a different FrameID reports true.
        /// </summary>
        public override void EventDataArrived(GTDataInfo gTDataInfo)
        {
            if (_LastSampledData == null)
            {
                _LastSampledData = gTDataInfo;
            }
            if (((DateTime.Now - _LastSampleTime).TotalMilliseconds > SampleTimeInMs))
            {
                _LastSampleTime = DateTime.Now;
                if (_LastSampledData.FrameID != gTDataInfo.FrameID)
                {
                    _IsGameRunning = true;
                }
                else
                {
                    _IsGameRunning = false;
                }
                // Must run before _CurrentData is overwritten below, so the reference becomes the
                // previous arrival and not this one.
                _LastSampledData = _CurrentData;
            }
            _CurrentData = gTDataInfo;
        }
    }   // public class FrameIDCDALPEvaluator : ICDALPGameTelemetryEvaluator

    /// <summary>
    /// Uses the same FrameID sampling as FrameIDCDALPEvaluator but returns the car ids exactly as
    /// received, without RemoveSpecialCases.
    /// </summary>
    public class WRC23CDALPEvaluator : ICDALPGameTelemetryEvaluator
    {
        private const int SampleTimeInMs = 500;
        GTDataInfo _LastSampledData = null;
        GTDataInfo _CurrentData = null;
        bool _IsGameRunning = false;
        DateTime _LastSampleTime = DateTime.MinValue;

        public WRC23CDALPEvaluator(bool ForceCDALP = false) : base(ForceCDALP)
        {
            LOGGER.Trace(LOG_LEVEL.CDALP, "WRC23CDALPEvaluator() constructor");
        }

        public override string FilteredCarId()
        {
            if (_CurrentData == null)
            {
                return "";
            }
            return _CurrentData.CarId;
        }

        public override string FilteredCarIdLong()
        {
            if (_CurrentData == null)
            {
                return "";
            }
            return _CurrentData.CarIdLong;
        }

        public override bool IsGameRunning()
        {
            if (_CurrentData == null)
            {
                return false;
            }
            return _IsGameRunning;
        }

        public override void EventDataArrived(GTDataInfo gTDataInfo)
        {
            if (_LastSampledData == null)
            {
                _LastSampledData = gTDataInfo;
            }
            if (((DateTime.Now - _LastSampleTime).TotalMilliseconds > SampleTimeInMs))
            {
                _LastSampleTime = DateTime.Now;
                if (_LastSampledData.FrameID != gTDataInfo.FrameID)
                {
                    _IsGameRunning = true;
                }
                else
                {
                    _IsGameRunning = false;
                }
                _LastSampledData = _CurrentData;
            }
            _CurrentData = gTDataInfo;
        }
    }  


    /// <summary>
    /// Same FrameID sampling and filtering as FrameIDCDALPEvaluator, but with a 17 ms window.
    /// Nearly every update that arrives more than 17 ms after the last sample becomes a comparison,
    /// so the flag reacts much faster.
    /// </summary>
    public class ForzaMotorsportCDALPEvaluator : ICDALPGameTelemetryEvaluator
    {
        private const int SampleTimeInMs = 17;
        GTDataInfo _LastSampledData = null;
        GTDataInfo _CurrentData = null;
        bool _IsGameRunning = false;
        DateTime _LastSampleTime = DateTime.MinValue;

        public ForzaMotorsportCDALPEvaluator(bool ForceCDALP = false) : base(ForceCDALP)
        {
            LOGGER.Trace(LOG_LEVEL.CDALP, "FrameIDCDALPEvaluator() constructor");
        }

        public override string FilteredCarId()
        {
            if (_CurrentData == null)
            {
                return "";
            }
            return CDALPEvaluatorHelper.RemoveSpecialCases(_CurrentData.CarId);
        }

        public override string FilteredCarIdLong()
        {
            if (_CurrentData == null)
            {
                return "";
            }
            return CDALPEvaluatorHelper.RemoveSpecialCases(_CurrentData.CarIdLong);
        }

        public override bool IsGameRunning()
        {
            if (_CurrentData == null)
            {
                return false;
            }
            return _IsGameRunning;
        }

        public override void EventDataArrived(GTDataInfo gTDataInfo)
        {
            if (_LastSampledData == null)
            {
                _LastSampledData = gTDataInfo;
            }
            if (((DateTime.Now - _LastSampleTime).TotalMilliseconds > SampleTimeInMs))
            {
                _LastSampleTime = DateTime.Now;
                if (_LastSampledData.FrameID != gTDataInfo.FrameID)
                {
                    _IsGameRunning = true;
                }
                else
                {
                    _IsGameRunning = false;
                }
                _LastSampledData = _CurrentData;
            }
            _CurrentData = gTDataInfo;
        }
    }


   /// <summary>
   /// Uses IsInGame from the latest snapshot like SimpleCDALPEvaluator. It also treats a filtered
   /// id of exactly "rF" as no car.
   /// </summary>
   public class rFactor2CDALPEvaluator : ICDALPGameTelemetryEvaluator
   {
        private GTDataInfo _CurrentData = null;
        public rFactor2CDALPEvaluator(bool ShouldForceCDALP = false) : base(ShouldForceCDALP)
        {
            LOGGER.Trace(LOG_LEVEL.CDALP, "rFactor2CDALPEvaluator() constructor");
        }

        public override void EventDataArrived(GTDataInfo GTData)
        {
            _CurrentData = GTData;
        }

        public override string FilteredCarId()
        {
            if (_CurrentData == null)
            {
                return "";
            }
            // The check runs after filtering, so any raw id that reduces to "rF" also yields an
            // empty string. For example, "(rF)" becomes " rF " and then "rF".
            var str =  CDALPEvaluatorHelper.RemoveSpecialCases(_CurrentData.CarId);
            if(str == "rF") // no vehicle data
            {
                return "";
            }
            return str;  
        }
        public override string FilteredCarIdLong()
        {
            if (_CurrentData == null)
            {
                return "";
            }
            var str = CDALPEvaluatorHelper.RemoveSpecialCases(_CurrentData.CarIdLong);
            if (str == "rF") // no vehicle data
            {
                return "";
            }
            return str;       
        }

      public override bool IsGameRunning()
      {
            if (_CurrentData == null)
            {
                return false;
            }
            return _CurrentData.IsInGame;
      }
   }// public class rFactor2CDALPEvaluator : ICDALPGameTelemetryEvaluator

    /// <summary>
    /// Same as rFactor2CDALPEvaluator except that the placeholder compared after filtering is
    /// "LMU".
    /// </summary>
    public class LMUCDALPEvaluator : ICDALPGameTelemetryEvaluator
    {
        private GTDataInfo _CurrentData = null;
        public LMUCDALPEvaluator(bool ShouldForceCDALP = false) : base(ShouldForceCDALP)
        {
            LOGGER.Trace(LOG_LEVEL.CDALP, "LMUCDALPEvaluator() constructor");
        }

        public override void EventDataArrived(GTDataInfo GTData)
        {
            _CurrentData = GTData;
        }

        public override string FilteredCarId()
        {
            if (_CurrentData == null)
            {
                return "";
            }
            var str = CDALPEvaluatorHelper.RemoveSpecialCases(_CurrentData.CarId);
            if (str == "LMU") // no vehicle data
            {
                return "";
            }
            return str;
        }
        public override string FilteredCarIdLong()
        {
            if (_CurrentData == null)
            {
                return "";
            }
            var str = CDALPEvaluatorHelper.RemoveSpecialCases(_CurrentData.CarIdLong);
            if (str == "LMU") // no vehicle data
            {
                return "";
            }
            return str;
        }

        public override bool IsGameRunning()
        {
            if (_CurrentData == null)
            {
                return false;
            }
            return _CurrentData.IsInGame;
        }

    }// public class LMUCDALPEvaluator : ICDALPGameTelemetryEvaluator

    /// <summary>
    /// Chooses an evaluator by exact MajorId/MinorId pair. The ForceCDALP flag passed to the base
    /// constructor is true only for the pairs 4/7 to 4/11 and 17/0.
    /// </summary>
    public static class CDALPEvaluatorFactory
    {
        /// <summary>
        /// Returns null for any pair not listed, so callers must handle a missing evaluator. The
        /// pairs 0/0, 0/1, 5/0 and 10/0 all get a SimpleCDALPEvaluator, and each call creates a
        /// fresh instance that holds no snapshot yet.
        /// </summary>
        public static ICDALPGameTelemetryEvaluator? GetEvaluator(int MajorId, int MinorId)
        {
            if (MajorId == 0 && MinorId == 0)
            {
                return new SimpleCDALPEvaluator(false);
            }
            if (MajorId == 0 && MinorId == 1)
            {
                return new SimpleCDALPEvaluator(false);
            }
            if (MajorId == 1 && MinorId == 1)
            {
                return new FrameIDCDALPEvaluator(false);
            }
            if (MajorId == 4 && MinorId == 7)
            {
                return new FrameIDCDALPEvaluator(true);
            }
            if (MajorId == 4 && MinorId == 8)
            {
                return new FrameIDCDALPEvaluator(true);
            }
            if (MajorId == 4 && MinorId == 9)
            {
                return new FrameIDCDALPEvaluator(true);
            }
            if (MajorId == 4 && MinorId == 10)
            {
                return new FrameIDCDALPEvaluator(true);
            }
            if (MajorId == 4 && MinorId == 11)
            {
                return new FrameIDCDALPEvaluator(true);
            }
            if (MajorId == 5 && MinorId == 0)
            {
                return new SimpleCDALPEvaluator(false);
            }
            if (MajorId == 10 && MinorId == 0)
            {
                return new SimpleCDALPEvaluator(false);
            }
            if (MajorId == 11 && MinorId == 1)
            {
                return new rFactor2CDALPEvaluator(false);
            }
            if (MajorId == 11 && MinorId == 2)
            {
                return new LMUCDALPEvaluator(false);
            }
            if (MajorId == 16 && MinorId == 0)
            {
                return new WRC23CDALPEvaluator(false);
            }
            if (MajorId == 17 && MinorId == 0)
            {
                return new ForzaMotorsportCDALPEvaluator(true); // force cdalp on
            }
            return null;
        }

    }
}
