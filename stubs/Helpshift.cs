// Stand-in for the Helpshift SDK (Helpshift.HelpshiftSdk): this host has no support screens; no conversation, no unread messages.
using System.Collections.Generic;

namespace Helpshift
{
    public class HelpshiftSdk
    {
        static readonly HelpshiftSdk instance = new HelpshiftSdk();

        public static HelpshiftSdk getInstance() { return instance; }

        /// <summary>
        /// This stub ignores the key, domain, app id and config, while the SDK sets itself up with
        /// them.
        /// </summary>
        public void install(string apiKey, string domainName, string appId, Dictionary<string, object> config) { }

        public void showConversation(Dictionary<string, object> configMap) { }

        public void showFAQs(Dictionary<string, object> configMap) { }

        public void showAlertToRateAppWithURL(string url) { }

        public void updateMetaData(Dictionary<string, object> metaData) { }

        public int getNotificationCount(bool isAsync) { return 0; }

        public void registerForPush(string deviceToken) { }

        public void setSDKLanguage(string locale) { }
    }
}
