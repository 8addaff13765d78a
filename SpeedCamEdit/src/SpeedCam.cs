/*
 * Holds one speed camera record as plain public fields, with a field-by-field copy, an equality
 * test, a one-line text form and an ordering.
 */
using System;

namespace SpeedCamEdit {
  public class SpeedCam : IComparable {


    /// <summary>
    /// A new camera is not deleted and has line -1, which the properties form shows as "-".
    /// </summary>
    public SpeedCam() {
      bDeleted = false;
      nLine = -1;
    }

    public SpeedCam(SpeedCam _scOther) {
      CopyFrom(_scOther);
    }


    public void CopyFrom(SpeedCam _scOther) {
      nIdx = _scOther.nIdx;
      x = _scOther.x;
      y = _scOther.y;
      nType = _scOther.nType;
      speed = _scOther.speed;
      nDirType = _scOther.nDirType;
      nBearing = _scOther.nBearing;
      strComment = _scOther.strComment;
      bDeleted = _scOther.bDeleted;
      nLine = _scOther.nLine;
    }


    /// <summary>
    /// Compares every field except nLine, so the same camera read from another line still counts as
    /// equal; this overload takes a SpeedCam and does not override Object.Equals.
    /// </summary>
    public bool Equals(SpeedCam _scOther) {
      return
        nIdx == _scOther.nIdx &&
        x == _scOther.x &&
        y == _scOther.y &&
        nType == _scOther.nType &&
        speed == _scOther.speed &&
        nDirType == _scOther.nDirType &&
        strComment == _scOther.strComment &&
        nBearing == _scOther.nBearing &&
        bDeleted == _scOther.bDeleted;
    }


    public override string ToString() {
      String strRet = "";

      // A newly constructed NumberFormatInfo uses invariant settings, so the decimal separator is
      // a dot whatever the user's culture. Index 7 at x 12.5, y 48.25, type 1, speed 60, direction
      // 0 and bearing 0 prints as 7,12.500000,48.250000,1,60,0,0.
      System.Globalization.NumberFormatInfo nfi =
        new System.Globalization.NumberFormatInfo();

      strRet += nIdx.ToString();
      strRet += ",";
      String strOut;
      strOut = x.ToString("F6", nfi);
      strRet += strOut;
      strOut = y.ToString("F6", nfi);
      strRet += ",";
      strRet += strOut;
      strRet += ",";
      strRet += nType;
      strRet += ",";
      // Speed is truncated, so 59.9 is written as 59.
      strRet += (int)speed;
      strRet += ",";
      strRet += nDirType;
      strRet += ",";
      strRet += nBearing;
      if (strComment != null && strComment.Length != 0) {
        strRet += ' ';
        strRet += strComment;
      }

      return strRet;
    }


    /// <summary>
    /// Orders by x, then y, type, speed, direction type, bearing and index; comment, deleted flag
    /// and line are ignored, and a non-SpeedCam argument makes the cast throw.
    /// </summary>
    public int CompareTo(Object _obj) {
      SpeedCam _other = (SpeedCam)_obj;
    
      if (this.x != _other.x) {
        return this.x.CompareTo(_other.x);
      }
      else if (this.y != _other.y) {
        return this.y.CompareTo(_other.y);
      }
      else if (this.nType != _other.nType) {
        return this.nType.CompareTo(_other.nType);
      }
      else if (this.speed != _other.speed) {
        return this.speed.CompareTo(_other.speed);
      }
      else if (this.nDirType != _other.nDirType) {
        return this.nDirType.CompareTo(_other.nDirType);
      }
      else if (this.nBearing != _other.nBearing) {
        return this.nBearing.CompareTo(_other.nBearing);
      }
      else if (this.nIdx != _other.nIdx) {
        return this.nIdx.CompareTo(_other.nIdx);
      }

      return 0;
    }


    public int nIdx;

    public double x;
    public double y;

    public int nType;

    public double speed;
    public int nDirType;
    public int nBearing;

    public String strComment;

    public Boolean bDeleted;

    public int nLine;

  }

}
