/*
 * Maps Unity's runtime platform onto the game's own Platforms values and derives every device
 * check from that mapping. The iOS and Android flags read the mapped value. The tablet test uses
 * the model name on iOS and the physical screen size on Android. The sandbox flag asks a native
 * iOS utility on iOS, is false on Android, and is true elsewhere only in the Windows or macOS
 * editor.
 */
using UnityEngine;
using System.Collections.Generic;

namespace evil{
	public class EvilPlatform{
		public static Platforms platform{
			get{
				Platforms mappedPlatform;
				// Any runtime platform missing from platformMapping, the editors and desktop
				// players included, reports Unknown.
				if (!platformMapping.TryGetValue(Application.platform, out mappedPlatform)){
					mappedPlatform=Platforms.Unknown;
				}
				return mappedPlatform;
			}
		}
		public static bool isTablet{
			get{
				if (isIOS){
					return isIOSTablet();
				}
				else if (isAndroid){
					return isAndroidTablet(); 
				}
				return false;
			}
		}
		public static bool isIOS{
			get { 
				return (platform == Platforms.iOS); 
			}
		}
		public static bool isAndroid{
			get { 
				return (platform == Platforms.Android); 
			}
		}
		public static bool isSandbox{
			get{
				bool sandbox=false;
				if (isIOS){
					sandbox=IOSNativeUtility.IsRunningTestFlightBeta; 
				}
				else if (isAndroid){
					sandbox=false;
				}
				else{
					// Reached for every platform that maps to neither iOS nor Android, Unknown
					// included.
					sandbox=((Application.platform == RuntimePlatform.WindowsEditor)||(Application.platform == RuntimePlatform.OSXEditor));
				}
				return sandbox;
			}
		}

		private static bool isAndroidTablet(){
			// Pixels divided by dots per inch gives inches, so the diagonal is in inches; e.g.
			// 1080x1920 at 320 dpi gives 3.375 by 6 inches, a diagonal of about 6.88, which counts
			// as a tablet.
			float width=Screen.width/Screen.dpi;
			float height=Screen.height/Screen.dpi; 
			float screenSize=Mathf.Sqrt(Mathf.Pow(width, 2) + Mathf.Pow(height, 2));			
			return (screenSize > 6.5f);
		}
		private static bool isIOSTablet(){
			string modelString=SystemInfo.deviceModel;
			// Case-insensitive substring match on the reported model.
			return (modelString.ToLower().Contains("ipad"));
		}
		private static Dictionary<RuntimePlatform, Platforms> platformMapping=new Dictionary<RuntimePlatform, Platforms>(){
			{RuntimePlatform.Android, Platforms.Android},
			{RuntimePlatform.IPhonePlayer, Platforms.iOS},
			{RuntimePlatform.WebGLPlayer, Platforms.WebGL}
		};
	}
}
