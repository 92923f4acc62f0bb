#pragma warning disable 1591

[assembly: global::Android.Runtime.ResourceDesignerAttribute("Com.Cymerio.Diagnostics.Resource", IsApplication=true)]

namespace Com.Cymerio.Diagnostics
{
	
	
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource
	{
        static Resource()
        {
            global::Android.Runtime.ResourceIdManager.UpdateIdValues();
        }
        public static void UpdateIdValues()
        {
        }
        
        public partial class Attribute
        {
            
            static Attribute()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Attribute()
            {
            }
        }

        public partial class Drawable
        {
            
            // aapt resource value: 0x7f020000
            public const int cymerio_mobile_logo = 2130837504;
            
            // aapt resource value: 0x7f020001
            public const int ic_launcher = 2130837505;
            
            // aapt resource value: 0x7f020002
            public const int Icon = 2130837506;
            
            // aapt resource value: 0x7f020003
            public const int login_bg = 2130837507;
            
            // aapt resource value: 0x7f020004
            public const int pin_button = 2130837508;
            
            // aapt resource value: 0x7f020005
            public const int pin_edittext = 2130837509;
            
            // aapt resource value: 0x7f020006
            public const int splashscreen = 2130837510;
            
            static Drawable()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Drawable()
            {
            }
        }
        
        public partial class Id
        {
            
            // aapt resource value: 0x7f050007
            public const int buttonSubmit = 2131034119;
            
            // aapt resource value: 0x7f05001f
            public const int cameraPreview = 2131034143;
            
            // aapt resource value: 0x7f050019
            public const int disclaimerBtnLayout = 2131034137;
            
            // aapt resource value: 0x7f05001b
            public const int disclaimerBtnNegative = 2131034139;
            
            // aapt resource value: 0x7f05001d
            public const int disclaimerButton = 2131034141;
            
            // aapt resource value: 0x7f050016
            public const int disclaimerContainer = 2131034134;
            
            // aapt resource value: 0x7f050018
            public const int disclaimerText = 2131034136;
            
            // aapt resource value: 0x7f050017
            public const int disclaimerTitle = 2131034135;
            
            // aapt resource value: 0x7f050005
            public const int editTextName = 2131034117;
            
            // aapt resource value: 0x7f050006
            public const int editTextPin = 2131034118;
            
            // aapt resource value: 0x7f05001a
            public const int emptyView1 = 2131034138;
            
            // aapt resource value: 0x7f05001c
            public const int emptyView2 = 2131034140;
            
            // aapt resource value: 0x7f05001e
            public const int emptyView3 = 2131034142;
            
            // aapt resource value: 0x7f050011
            public const int emptyView4 = 2131034129;
            
            // aapt resource value: 0x7f050013
            public const int emptyView5 = 2131034131;
            
            // aapt resource value: 0x7f050015
            public const int emptyView6 = 2131034133;
            
            // aapt resource value: 0x7f050001
            public const int frameLayout = 2131034113;
            
            // aapt resource value: 0x7f05000d
            public const int imageSplash = 2131034125;
            
            // aapt resource value: 0x7f050004
            public const int imageView1 = 2131034116;
            
            // aapt resource value: 0x7f050002
            public const int pinLayout = 2131034114;
            
            // aapt resource value: 0x7f05000c
            public const int pinLayoutSpaceBottom = 2131034124;
            
            // aapt resource value: 0x7f050003
            public const int pinLayoutSpaceTop = 2131034115;
            
            // aapt resource value: 0x7f050010
            public const int termsBtnLayout = 2131034128;
            
            // aapt resource value: 0x7f050012
            public const int termsBtnNegative = 2131034130;
            
            // aapt resource value: 0x7f050014
            public const int termsButton = 2131034132;
            
            // aapt resource value: 0x7f05000e
            public const int termsContainer = 2131034126;
            
            // aapt resource value: 0x7f05000f
            public const int termsWebView = 2131034127;
            
            // aapt resource value: 0x7f05000b
            public const int textViewClearPin = 2131034123;
            
            // aapt resource value: 0x7f05000a
            public const int textViewClearWarning = 2131034122;
            
            // aapt resource value: 0x7f050008
            public const int textViewPinCaption = 2131034120;
            
            // aapt resource value: 0x7f050009
            public const int textViewRequestPin = 2131034121;
            
            // aapt resource value: 0x7f050000
            public const int webview = 2131034112;
            
            static Id()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Id()
            {
            }
        }
        
        public partial class Layout
        {
            
            // aapt resource value: 0x7f030000
            public const int bootstrap_activity = 2130903040;
            
            // aapt resource value: 0x7f030001
            public const int pin_authentication = 2130903041;
            
            // aapt resource value: 0x7f030002
            public const int quote_activity = 2130903042;
            
            // aapt resource value: 0x7f030003
            public const int scanner = 2130903043;
            
            static Layout()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Layout()
            {
            }
        }
        
        public partial class String
        {
            
            // aapt resource value: 0x7f040000
            public const int ApplicationName = 2130968576;
            
            // aapt resource value: 0x7f040008
            public const int ClearToken = 2130968584;
            
            // aapt resource value: 0x7f040009
            public const int DisclaimerText = 2130968585;
            
            // aapt resource value: 0x7f040006
            public const int NameText = 2130968582;
            
            // aapt resource value: 0x7f040007
            public const int PinText = 2130968583;
            
            // aapt resource value: 0x7f040005
            public const int Request = 2130968581;
            
            // aapt resource value: 0x7f040003
            public const int action_settings = 2130968579;
            
            // aapt resource value: 0x7f040001
            public const int app_name = 2130968577;
            
            // aapt resource value: 0x7f040002
            public const int app_name2 = 2130968578;
            
            // aapt resource value: 0x7f040004
            public const int lbl_scanner_scanningMsg = 2130968580;
            
            static String()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private String()
            {
            }
        }
    }
}
#pragma warning restore 1591
