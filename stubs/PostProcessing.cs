// Stand-in for the Post Processing Stack v1 (UnityEngine.PostProcessing): the profile's values only; nothing is rendered.
namespace UnityEngine.PostProcessing
{
	public class PostProcessingProfile
	{
		public ColorGradingModel colorGrading = new ColorGradingModel ();
		public UserLutModel userLut = new UserLutModel ();
	}

	public class ColorGradingModel
	{
		public struct BasicSettings
		{
			public float postExposure, temperature, tint, hueShift, saturation, contrast;
		}

		public struct Settings
		{
			public BasicSettings basic;
		}

		public bool enabled;
		public Settings settings;

		public ColorGradingModel () => Reset ();

		// The defaults are the slider values that MenuFilter.ResetBase puts back.
		public void Reset () => settings = new Settings { basic = new BasicSettings { saturation = 1, contrast = 1 } };
	}

	public class UserLutModel
	{
		public struct Settings
		{
			public Texture2D lut;
			public float contribution;
		}

		public bool enabled;
		public Settings settings;

		public UserLutModel () => Reset ();

		public void Reset () => settings = new Settings { contribution = 1 };
	}
}
