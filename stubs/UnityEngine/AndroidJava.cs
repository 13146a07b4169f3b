// Stand-in for Unity's Android bridge (AndroidJavaClass, AndroidJavaObject): there is no Java VM. A
// Java object is its class name and constructor arguments; a static call makes an object of its class
// from the arguments (android.net.Uri.parse); Intent.ACTION_VIEW is the VIEW action; any other static
// field is an object of that name (UnityPlayer.currentActivity). An activity's startActivity with a
// VIEW intent opens the intent's URI as Application.OpenURL does.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        protected const string ActionView = "android.intent.action.VIEW";
        protected readonly string className;
        readonly object[] args;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            this.args = args;
        }

        public void Call(string methodName, params object[] args)
        {
            if (methodName == "startActivity" && args[0] is AndroidJavaObject intent && intent.args.Length == 2 && ActionView.Equals(intent.args[0]))
            {
                Application.OpenURL((string)((AndroidJavaObject)intent.args[1]).args[0]);
            }
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        public T CallStatic<T>(string methodName, params object[] args) => (T)(object)new AndroidJavaObject(className, args);

        public T GetStatic<T>(string fieldName) => (T)(fieldName == "ACTION_VIEW" ? ActionView : (object)new AndroidJavaObject(fieldName));
    }
}
