// Stand-in for UnityEngine.AndroidJavaClass (Unity engine): there is no Java side, so it does
// nothing, logs its calls and answers a blank value ("" for a string).
namespace UnityEngine
{
    public class AndroidJavaClass
    {
        private readonly string className;

        public AndroidJavaClass(string className)
        {
            this.className = className;
            Debug.Log("AndroidJavaClass: " + className + " (no Java here)");
        }

        public T GetStatic<T>(string fieldName)
        {
            Debug.Log("AndroidJavaClass: " + className + "." + fieldName + " read: no Java here");
            return typeof(T) == typeof(string) ? (T)(object)"" : default(T);
        }
    }
}
