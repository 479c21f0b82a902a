namespace MainGameClient.Properties {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up the icons in Resources.resx.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("MainGameClient.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static System.Drawing.Icon Lzqy20250408 {
            get {
                return ((System.Drawing.Icon)(ResourceManager.GetObject("Lzqy20250408")));
            }
        }
    }
}
