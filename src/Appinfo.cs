/*
 * Loads and saves the shared App.AppData settings as JSON in app.info, next to the application.
 */
using Newtonsoft.Json;
using System;
using System.IO;

namespace CameraModule
{
	public class Appinfo
	{
		/// <summary>
		/// App info 경로 정보 읽어오기
		/// </summary>
		public static void ReadInfoFile()
		{
			// Replaces App.AppData entirely; a missing or invalid file throws to the caller.
			App.AppData = JsonConvert.DeserializeObject<AppinfoData>(File.ReadAllText(FilePath));		//save 정보
		}
		/// <summary>
		/// AppInfo에 열려있는 모델명을 저장.
		/// </summary>
		public static bool SaveInfoFile()
		{
			// Any serialisation or write failure returns false instead of throwing.
			try
			{
				string jsonSaveData = JsonConvert.SerializeObject(App.AppData);
				File.WriteAllText(FilePath, jsonSaveData);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

        public static string FilePath = AppDomain.CurrentDomain.BaseDirectory + "\\app.info";		//기본 정보 저장 파일
	}

	public class AppinfoData
	{
		public int Width;             //카메라 보정에 측정을 하기 위한 Work정보
		public int Height;            //카메라 보정에 측정을 하기 위한 Work정보
		public int Type;              //측정해야할 대상
		public int Scale;             //여백
		public float Depth;           //스트로크 (미사용)
		public string CalibrationPath;//3d교정 데이터 호출 
		public string ModelName;      //모델명

		/// <summary>
		/// Defaults used when no file has been read; Width and Height of 100 are the divisors of
		/// the live view's crop ratios.
		/// </summary>
		public AppinfoData()
		{
			Width = 100;			//카메라 보정에 측정을 하기 위한 Work정보
			Height = 100;			//카메라 보정에 측정을 하기 위한 Work정보
			Type = 0;				//측정해야할 대상
			Scale = 1000;			//여백
			Depth = 0;				//스트로크 (미사용)
			CalibrationPath = "";   //3d교정 데이터 호출 
			ModelName = "";			// 모델명
		}

	}
}
