/*
 * Routes server status codes other than success to handlers. HandlerAgent treats 1 as success.
 * Otherwise it calls any handler registered under the protocol number, then a default warning or
 * error handler chosen by the code's range. Per-code handlers are stored only for the GameScene
 * category, and the two defaults are set by RegisterDefaultHandler.
 */
using System.Collections.Generic;
using WelbeDex.Classes.Net.Protocol;
using WelbeDex.Classes.NetWork;
using ElvaZoEngine.Net;
using ElvaZoEngine.Utils;

namespace WelbeDex.Game.Bridge {
  public class StatusMessageHandlerAdapter : IChannelHandler {
    private static readonly StatusMessageHandlerAdapter mInstance = new StatusMessageHandlerAdapter();

    private StatusMessageHandlerAdapter() {
    }

    public static StatusMessageHandlerAdapter Instance { get { return mInstance; } }

    private StatusDecoder mDefaultWarningHandler;
    private StatusDecoder mDefaultErrorHandler;
    public void RegisterDefaultHandler(StatusDecoder warningHandler, StatusDecoder errorHandler) {
      this.mDefaultWarningHandler = warningHandler;
      mDefaultErrorHandler = errorHandler;
    }


    public const int BEGIN_STATUS_CODE_WARNING = 930000001;
    public const int END_STATUS_CODE_WARNING = 939999999;

    public const int BEGIN_STATUS_CODE_ERROR = 940000001;
    public const int END_STATUS_CODE_ERROR = 949999999;

    public readonly int Status_Code_OK = 1;

    private Dictionary<int, StatusDecoder> mHandlerDic = new Dictionary<int, StatusDecoder>();

    /// <summary>
    /// A null handler removes the entry for the code whatever the category. A non-null handler for
    /// another category is logged and not stored, and an existing code is overwritten.
    /// </summary>
    public void RegisterHandler(ProtocolCategory category,int code, StatusDecoder handler) {
      if (handler == null) {
        UnRegisterHandler(code);
        return;
      }

      if (category != ProtocolCategory.GameScene) {
        TLog.Trace("待添加的协议类型", "category:{0},code:{1}", category, code);
        return;
      }

      if (mHandlerDic.ContainsKey(code)) {
        mHandlerDic[code] = handler;
      } else {
        mHandlerDic.Add(code, handler);
      }
    }

    public void UnRegisterHandler(int code) {
      if (mHandlerDic.ContainsKey(code)) {
        mHandlerDic.Remove(code);
      }
    }

    public bool HandlerAgent(ProtocolCategory category,short protocol,int statusCode) {
      if (statusCode == Status_Code_OK) {
        return true;
      }

      // The lookup key is the protocol number, widened from short to int.
      if (mHandlerDic.ContainsKey(protocol)) {
        StatusDecoder handler = mHandlerDic[protocol];
        handler(statusCode);
      }

      // The per-protocol handler and the range default can both fire. For example, 930000005 goes
      // to the warning handler, 940000001 goes to the error handler, and 940000000 matches neither
      // range.
      if (statusCode >= BEGIN_STATUS_CODE_WARNING && statusCode <= END_STATUS_CODE_WARNING) {
        if (mDefaultWarningHandler != null) {
          mDefaultWarningHandler(statusCode);
        }
      } else if (statusCode >= BEGIN_STATUS_CODE_ERROR && statusCode <= END_STATUS_CODE_ERROR) {
        if (mDefaultErrorHandler != null) {
          mDefaultErrorHandler(statusCode);
        }
      }

      // Every status other than 1 returns false, whether or not a handler ran.
      return false;
    }
  }
}
