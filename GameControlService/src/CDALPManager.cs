/*
 * Chooses which saved profile to load for the car reported by the running game. CDALPItem pairs a
 * car id with a profile name, and CDALPManager holds the list of pairs plus the game-specific
 * evaluator that EventGameArrived sets and EventGameProcessStopped drops. Telemetry reaches the
 * evaluator through EventDataArrived, and ProfileChangeDetect then returns a profile name to load
 * or an empty string. The caller reports a finished load through ProfileLoaded, so the same car is
 * not matched again. While no evaluator is set, most members return empty or false.
 */
using System.Collections.Generic;
using System.Linq;
using GameControlService.Features;

namespace GameControlService
{
	internal class CDALPItem
	{
		public string CarID
		{
			get; set;
		} = string.Empty;
		public string ProfileName
		{
			get; set;
		} = string.Empty;

		public CDALPItem(string CarID, string ProfileName)
		{
			this.CarID = CarID;
			this.ProfileName = ProfileName;
		}
	}

	internal class CDALPManager
	{
		/// <summary>
		/// Set by EventGameArrived and cleared by EventGameProcessStopped; SupportsGame is true
		/// only while it is set.
		/// </summary>
		ICDALPGameTelemetryEvaluator? _Evaluator;
		List<CDALPItem> _CDALPItems = new List<CDALPItem>();
		/// <summary>
		/// The short or long car id of the last loaded profile; empty means nothing is loaded for
		/// the current game.
		/// </summary>
		string _LastLoadedCarId = "";
		public string CarId
		{
			get
			{
				if (_Evaluator == null)
				{
					return "";
				}
				return _Evaluator.FilteredCarId();
			}
		}
		public string CarIdLong
		{
			get
			{
				if (_Evaluator == null)
				{
					return "";
				}
				return _Evaluator.FilteredCarIdLong();
			}
		}
		public bool IsGameRunning
		{
			get
			{
				if (_Evaluator == null)
				{
					return false;
				}
				return _Evaluator.IsGameRunning();
			}
		}
		public bool SupportsGame
		{
			get
			{
				return _Evaluator != null;
			}
		}
		/// <summary>
		/// With no evaluator set this returns false and forwards nothing; otherwise it hands the
		/// data to the evaluator and logs it.
		/// </summary>
		public bool EventDataArrived(GTDataInfo gTDataInfo)
		{
			if (_Evaluator == null)
			{
				LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "CDALPManager::EventDataArrived(): _Evaluator == null!");
				return false;
			}

			_Evaluator.EventDataArrived(gTDataInfo);
			LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.CDALP, "CDALPManager::gTDataInfo: " + gTDataInfo?.ToString());
			LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.CDALP, "CDALPManager::gTDataInfo.CarId: " + gTDataInfo.CarId);
			LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.CDALP, "CDALPManager::gTDataInfo.CarIdLong: " + gTDataInfo.CarIdLong);
			return true;
		}

		public void EventGameArrived(int MajorId, int MinorId)
		{
			LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.CDALP, "CDALPManager::EventGameArrived(): " + MajorId + "." + MinorId);
			ICDALPGameTelemetryEvaluator Evaluator = CDALPEvaluatorFactory.GetEvaluator(MajorId, MinorId);
			_Evaluator = Evaluator;
		}
		
		/// <summary>
		/// Expects EventGameArrived to have set an evaluator first; with none set, the assignment
		/// throws.
		/// </summary>
		public void SetForceCDALPMode(bool forceCDALP)
		{
			LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.CDALP, "CDALPManager::SetForceCDALPMode(): " + forceCDALP);
			_Evaluator.ForceCDALP = forceCDALP;
		}

		public void EventGameProcessStopped()
		{
			LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.CDALP, "CDALPManager::EventGameProcessStopped(): ");
			// Forgetting both the car and the profile means the next game start loads a profile
			// even for the same car.
			_Evaluator = null;
			_LastLoadedCarId = "";
			_LastLoadedProfile = "";
		}
		public string ProfileChangeDetect()
		{
			LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.CDALP, ">> CDALPManager::ProfileChangeDetect()");
			// The field is read once into a local, so all the checks below work on the same
			// evaluator.
			ICDALPGameTelemetryEvaluator? evaluator = _Evaluator;
			if (evaluator == null)
			{
				LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.CDALP, "<< CDALPManager::ProfileChangeDetect(): _Evaluator == null!");
				return "";
			}
			if (!evaluator.IsGameRunning())
			{
				LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.CDALP, "<< CDALPManager::ProfileChangeDetect(): IsGameRunning == false");
				// Only the car id is cleared, so the same car can be matched again once the game
				// runs, while the kept profile name still stops the same profile from being
				// returned twice.
				_LastLoadedCarId = "";
				return "";
			}
			string carID = evaluator.FilteredCarId();
			string carIDLong = evaluator.FilteredCarIdLong();
			// Unless forced, a car already loaded under its short or long id is skipped, e.g. last
			// "X" with carID "X" returns empty; ForceCDALP bypasses this check, but the
			// profile-name check below still applies.
			if (!evaluator.ForceCDALP)
				if (carIDLong == _LastLoadedCarId || carID == _LastLoadedCarId)
					if (_LastLoadedCarId != "")
					{
						LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.CDALP, "<< CDALPManager::ProfileChangeDetect(): car not changed: new=" + carID + " last=" + _LastLoadedCarId);
						return "";
					}

			if (!PrivateHasCarProfile(carID, carIDLong))
			{
				LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.CDALP, "<< CDALPManager::ProfileChangeDetect(): car (" + _LastLoadedCarId + ") has no bound profile");
				return "";
			}

			string ProfleName = PrivateProfilNameGet(carID, carIDLong);
			// Even a new car is ignored when it maps to the profile that is already loaded.
			if (ProfleName == _LastLoadedProfile)
			{
				LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.CDALP, "<< CDALPManager::ProfileChangeDetect(): profile not changed: new=" + ProfleName + " last=" + _LastLoadedProfile);
				return "";
			}

			LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.CDALP, "<< CDALPManager::ProfileChangeDetect(): new profile to load: " + ProfleName);
			return ProfleName;
		}

		/// <summary>
		/// Call this once the name returned by ProfileChangeDetect has been loaded. The long id is
		/// stored when it is non-empty and differs, e.g. short "A" and long "A-1" store "A-1";
		/// ProfileChangeDetect compares both ids, so either one still matches.
		/// </summary>
		public void ProfileLoaded(string ProfileName)
		{
			ICDALPGameTelemetryEvaluator? evaluator = _Evaluator;

			if (evaluator != null)
			{
				LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.CDALP, "CDALPManager::ProfileLoaded(): profile loaded: " + ProfileName);
				string carID = evaluator.FilteredCarId();
				string carIDLong = evaluator.FilteredCarIdLong();
				_LastLoadedCarId = carID;
				if (carIDLong != _LastLoadedCarId && carIDLong != "")
				{
					_LastLoadedCarId = carIDLong;
				}
				_LastLoadedProfile = ProfileName;
			}
		}

		/// <summary>
		/// Only the profile name is forgotten, so the current car is still skipped unless
		/// ForceCDALP is set.
		/// </summary>
		public void ClearLoadedProfile()
		{
			LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.CDALP, "CDALPManager::ClearLoadedProfile()");
			_LastLoadedProfile = "";
		}
		public string _LastLoadedProfile = "";
		/// <summary>
		/// Searches the short id first and then the long id, each taking the first match in list
		/// order; returns empty when neither matches.
		/// </summary>
		public string PrivateProfilNameGet(string CarID, string CarIdLong)
		{
			LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.CDALP, ">> CDALPManager::PrivateProfilNameGet(): cardID = " + CarID);
			{
				CDALPItem? mItem = _CDALPItems.Find(item => item.CarID == CarID);
				if (mItem != null)
				{
					LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.CDALP, "<< CDALPManager::PrivateProfilNameGet(): found profile: " + mItem.ProfileName);
					return mItem.ProfileName;
				}
			}
			{
				CDALPItem? mItem = _CDALPItems.Find(item => item.CarID == CarIdLong);
				if (mItem != null)
				{
					LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.CDALP, "<< CDALPManager::PrivateProfilNameGet(): found profile: " + mItem.ProfileName);
					return mItem.ProfileName;
				}
			}

			LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.CDALP, "<< CDALPManager::PrivateProfilNameGet(): no profile found!");
			return "";
		}

		public bool PrivateHasCarProfile(string CarID, string CarIdLong)
		{
			bool hasProfile = PrivateProfilNameGet(CarID, CarIdLong) != string.Empty;
			LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.CDALP, "CDALPManager::PrivateHasCarProfile(): " + CarID + ": " + hasProfile);
			return hasProfile;
		}

		/// <summary>
		/// The last logged list contents, kept so an unchanged list is not logged again.
		/// </summary>
		string _LoggedItemsSignature = "";
		/// <summary>
		/// The list is replaced only while an evaluator is set, and only when nothing is loaded or
		/// the current car differs from the loaded one under both ids. Because &amp;&amp; binds
		/// before ||, last "X" with carID "X" keeps the old list and the new one is dropped.
		/// </summary>
		public void SetProfileList(List<CDALPItem> CDALPItems)
		{
			ICDALPGameTelemetryEvaluator? mEvaluator = _Evaluator;
			if (mEvaluator != null)
			{
				string carID = mEvaluator.FilteredCarId();
				string carIDLong = mEvaluator.FilteredCarIdLong();
				if (carID != _LastLoadedCarId && carIDLong != _LastLoadedCarId || _LastLoadedCarId == "")
				{
					_CDALPItems = CDALPItems;
					// Builds a signature such as "A>P1|B>P2" from all pairs in order, so a
					// reordered list counts as changed.
					string newSignature = string.Join("|", CDALPItems.Select(i => i.CarID + ">" + i.ProfileName));
					if (newSignature != _LoggedItemsSignature)
					{
						_LoggedItemsSignature = newSignature;
						LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.CDALP, ">> CDALPManager::SetProfileList(): " + CDALPItems.Count + " entries");
						foreach (CDALPItem item in CDALPItems)
						{
							LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.CDALP, "   CarID: " + item.CarID + " --> Profile: " + item.ProfileName);
						}
						LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.CDALP, "<< CDALPManager::SetProfileList()");
					}
				}
			}
		}


	}
}
