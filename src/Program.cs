using System;
using System.Windows.Forms;
using Emgu.CV.Structure;
using Emgu.CV;
using FaceSpeaker.Properties;
using System.Globalization;
using System.Speech.Synthesis;
using System.Collections.Concurrent;

namespace FaceSpeaker
{
	static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new FaceSpeakerForm());
		}
	}

	namespace Properties
	{
		/// <summary>
		///   A strongly-typed resource class, for looking up localized strings, etc.
		/// </summary>
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
		internal class Resources
		{

			private static global::System.Resources.ResourceManager resourceMan;

			private static global::System.Globalization.CultureInfo resourceCulture;

			[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
			internal Resources()
			{
			}

			/// <summary>
			///   Returns the cached ResourceManager instance used by this class.
			/// </summary>
			[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
			internal static global::System.Resources.ResourceManager ResourceManager
			{
				get
				{
					if ((resourceMan == null))
					{
						// Created lazily on first access; the name must match the embedded
						// resource's namespace and file.
						global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("FaceSpeaker.Properties.Resources", typeof(Resources).Assembly);
						resourceMan = temp;
					}
					return resourceMan;
				}
			}

			/// <summary>
			///   Overrides the current thread's CurrentUICulture property for all
			///   resource lookups using this strongly typed resource class.
			/// </summary>
			[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
			internal static global::System.Globalization.CultureInfo Culture
			{
				get
				{
					// Null means lookups use the current thread's UI culture.
					return resourceCulture;
				}
				set
				{
					resourceCulture = value;
				}
			}
		}
	}
}
