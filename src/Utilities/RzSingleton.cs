namespace Ixtelin.GamerAIOGenerator.Utilities
{
    using System;

    /// <summary>
    /// Base of the program's singletons: Instance creates T once, through its private
    /// parameterless constructor.
    /// </summary>
    public class RzSingleton<T> where T : class
    {
        static volatile T instance;
        static object syncRoot = new Object();

        public static T Instance
        {
            get
            {
                // Double-checked lock, as in App.Instance.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = (T)Activator.CreateInstance(typeof(T), true);
                    }
                }
                return instance;
            }
        }
    }
}
