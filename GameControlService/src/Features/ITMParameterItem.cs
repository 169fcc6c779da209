/*
 * Defines the device-id and default-page constants, and ITMParameterItem, a read-only record of
 * one display parameter. Each record carries an id, a unit, a unit total value and its unit, and
 * either a float or an int value.
 */
using GameControlService.Features.Feature_ITMMobile;
using GameControlService.Features;
using static GameControlService.Features.ITMMobileWorker;

namespace GameControlService.Features
{
    /// <summary>
    /// BMEID, GTSWXID and FORMV3ID all equal 3, so a dictionary keyed by these ids holds a single
    /// entry for all three, and removing any one of them removes that shared entry.
    /// </summary>
    public class ITMCONST
    {
        public const int BASEID = 1;
        public const int BMEID = 3;
        public const int BENTLEYID = 4;
        public const int GTSWXID = 3;
        public const int FORMV3ID = 3;

        public const int ANALYSIS_PAGE_DEFAULT = 1;
    }

    public class ITMParameterItem
    {
        /// <summary>
        /// UNSUBSCRIBE is only the field default; both constructors overwrite it.
        /// </summary>
        private GameControlDll.FS_ITM_PARAM_ID _ID = GameControlDll.FS_ITM_PARAM_ID.UNSUBSCRIBE;
        private GameControlDll.FS_ITM_PARAM_UNIT _UNIT;
        private int _UnitTotalValue;
        private GameControlDll.FS_ITM_PARAM_UNIT _UnitTotal;
        private float _fValue;
        private int _iValue;
        private bool _IsFloat;

        /// <summary>
        /// The float overload goes through the fValue setter, so IsFloat becomes true. An argument
        /// of 3 picks the int overload instead, while 3f picks this one.
        /// </summary>
        public ITMParameterItem(GameControlDll.FS_ITM_PARAM_ID ID, float fvalue, GameControlDll.FS_ITM_PARAM_UNIT Unit = GameControlDll.FS_ITM_PARAM_UNIT.DEFAULT, int unitTotalValue = 0, GameControlDll.FS_ITM_PARAM_UNIT TotalUnit = GameControlDll.FS_ITM_PARAM_UNIT.DEFAULT)
        {
            this._ID = ID;
            this.fValue = fvalue;
            this._UNIT = Unit;
            this._UnitTotalValue = unitTotalValue;
            this._UnitTotal = TotalUnit;
        }

        public ITMParameterItem(GameControlDll.FS_ITM_PARAM_ID ID, int ivalue, GameControlDll.FS_ITM_PARAM_UNIT Unit = GameControlDll.FS_ITM_PARAM_UNIT.DEFAULT, int unitTotalValue = 0, GameControlDll.FS_ITM_PARAM_UNIT TotalUnit = GameControlDll.FS_ITM_PARAM_UNIT.DEFAULT)
        {
            this._ID = ID;
            this.iValue = ivalue;
            this._UNIT = Unit;
            this._UnitTotalValue = unitTotalValue;
            this._UnitTotal = TotalUnit;
        }

        public float fValue
        {
            get
            {
                return _fValue;
            }
            // The private setters are called only by the constructors, so IsFloat records which
            // overload built the item, and the other value field stays 0.
            private set
            {
                _fValue = value;
                _IsFloat = true;
            }
        }

        public int iValue
        {
            get
            {
                return _iValue;
            }
            private set
            {
                _iValue = value;
                _IsFloat = false;
            }
        }

        public GameControlDll.FS_ITM_PARAM_ID ID
        {
            get
            {
                return _ID;
            }
            private set
            {
                _ID = value;
            }
        }

        public GameControlDll.FS_ITM_PARAM_UNIT UNIT
        {
            get
            {
                return _UNIT;
            }
            private set
            {
                _UNIT = value;
            }
        }

        public int UnitTotalValue
        {
            get
            {
                return _UnitTotalValue;
            }
        }

        public GameControlDll.FS_ITM_PARAM_UNIT UnitTotal
        {
            get
            {
                return _UnitTotal;
            }
        }

        public bool IsFloat
        {
            get
            {
                return _IsFloat;
            }
        }

        /// <summary>
        /// Always the opposite of IsFloat, so an item is always exactly one of the two kinds.
        /// </summary>
        public bool IsInt
        {
            get
            {
                return !_IsFloat;
            }
        }
    }

}
