/*
 * Shows a remaining time either as six digit sprites or as a digit string in one label. SetFormate
 * hides the hour or hour-and-minute parts and chooses how many digits the label version prints.
 * UpdateTime splits a millisecond count into hours, minutes and seconds and passes them to the
 * chosen renderer.
 */
using UnityEngine;

/// <summary>
/// 用来显示倒计时的界面元素
/// </summary>
public class UI_CountDownElement_Logic : MonoBehaviour {
  private UI_CountDownElement_View mView;
  public enum ShowFormate {
    HourMinuteSecond,
    MinuteSecond,
    Second
  }
  private ShowFormate mShowFormate;

  public enum ShowType {
    Picture,
    Word
  }

  /// <summary>
  /// Sprite names indexed by digit value 0 to 9.
  /// </summary>
  private string[] OriangeNumIcon = new string[] { "jianglishijian0", "jianglishijian1", "jianglishijian2", "jianglishijian3", "jianglishijian4", "jianglishijian5", "jianglishijian6", "jianglishijian7", "jianglishijian8", "jianglishijian9" };

  public void OpenUI() {
    mView = gameObject.GetComponent<UI_CountDownElement_View>();
  }

  /// <summary>
  /// 设置时间的显示格式
  /// </summary>
  public void SetFormate(ShowFormate formate) {
    mShowFormate = formate;
    if (mView == null) {
      mView = gameObject.GetComponent<UI_CountDownElement_View>();
      if (mView == null) {
        return;
      }
    }
    // HourMinuteSecond leaves every part as it is, and nothing here re-enables parts hidden by an
    // earlier call.
    if (formate == ShowFormate.MinuteSecond) {
      mView.Hour_Ten.gameObject.SetActive(false);
      mView.Hour_One.gameObject.SetActive(false);
      mView.HourToMinuteColon.gameObject.SetActive(false);
    } else if (formate == ShowFormate.Second) {
      mView.Hour_Ten.gameObject.SetActive(false);
      mView.Hour_One.gameObject.SetActive(false);
      mView.HourToMinuteColon.gameObject.SetActive(false);
      mView.Minute_Ten.gameObject.SetActive(false);
      mView.Minute_One.gameObject.SetActive(false);
      mView.MinuteToSecondColon.gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// 更新数字时钟的时间
  /// </summary>
  public void UpdateTime(long remainsTime, ShowType type) {
    if (mView == null) {
      mView = gameObject.GetComponent<UI_CountDownElement_View>();
      if (mView == null) {
        return;
      }
    }

    // remainsTime is in milliseconds, for example 3,725,000 gives hour 1, minute 2 and second 5.
    int hour = (int)(remainsTime / 3600 / 1000);
    int minute = (int)(remainsTime / 1000 / 60 % 60);
    int second = (int)(remainsTime / 1000 % 60);
    if (type == ShowType.Picture) {
      SetPictureTime(hour, minute, second);
    } else if (type == ShowType.Word) {
      SetWordTime(hour, minute, second);
    }
  }

  private void SetPictureTime(int hour, int minute, int second) {
    // Hours are not wrapped at 24; 100 hours or more show as 99, and a negative time shows as
    // zero.
    hour = Mathf.Clamp(hour, 0, 99);
    minute = Mathf.Max(minute, 0);
    second = Mathf.Max(second, 0);
    // Each value is split into tens and ones digits; minutes and seconds stay below 60, so both
    // digits index within the table.
    mView.Hour_Ten.spriteName = OriangeNumIcon[hour / 10];
    mView.Hour_One.spriteName = OriangeNumIcon[hour % 10];
    mView.Minute_Ten.spriteName = OriangeNumIcon[minute / 10];
    mView.Minute_One.spriteName = OriangeNumIcon[minute % 10];
    mView.Second_Ten.spriteName = OriangeNumIcon[second / 10];
    mView.Second_One.spriteName = OriangeNumIcon[second % 10];
  }

  /// <summary>
  /// Digits are joined with no separators and no clamping. For example, 1:02:05 in HourMinuteSecond
  /// gives "010205", and in MinuteSecond gives "0205".
  /// </summary>
  private void SetWordTime(int hour, int minute, int second) {
    string timeString = string.Empty;
    if (mShowFormate == ShowFormate.HourMinuteSecond) {
      timeString += (hour / 10).ToString();
      timeString += (hour % 10).ToString();
      timeString += (minute / 10).ToString();
      timeString += (minute % 10).ToString();
      timeString += (second / 10).ToString();
      timeString += (second % 10).ToString();
    } else if (mShowFormate == ShowFormate.MinuteSecond) {
      timeString += (minute / 10).ToString();
      timeString += (minute % 10).ToString();
      timeString += (second / 10).ToString();
      timeString += (second % 10).ToString();
    } else if (mShowFormate == ShowFormate.Second) {
      timeString += (second / 10).ToString();
      timeString += (second % 10).ToString();
    }

    mView.TimeLabel.text = timeString;
  }
}
