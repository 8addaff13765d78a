/*
 * Describes a camera type with its speed and icon name, ordered by type code. Only type 101
 * entries are further ordered by speed, so other entries with the same code compare equal whatever
 * their speed.
 */
using System;

namespace SpeedCamEdit {
  public class
  SpeedCamTypeInfo : IComparable {

    public SpeedCamTypeInfo(int _nType, double _fSpeed, String _strName) {
      nType         = _nType;
      nIdx          = -1;
      fSpeed        = _fSpeed;
      strIconName   = _strName;
    }

    public virtual int CompareTo(Object obj) {
      SpeedCamTypeInfo  _stiFirst   = (SpeedCamTypeInfo)obj;

      if (this.nType != _stiFirst.nType) {
        return this.nType > _stiFirst.nType ? 1 : -1;
      }
      else if (this.nType == 101 && this.fSpeed != _stiFirst.fSpeed) {
        return this.fSpeed > _stiFirst.fSpeed ? 1 : -1;
      }
      return 0;
    }

    public int nType;
    public int nIdx;
    public double fSpeed;
    public String strIconName;
  }

}
