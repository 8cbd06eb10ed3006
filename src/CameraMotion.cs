/*
 * Reads an array of camera paths from an XML file, each giving start and end points for the eye
 * and for the look-at target. SetState picks a path and a progress value. CreateMatrix then eases
 * between that path's two ends to produce the projection and view matrices.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using Sce.PlayStation.Core;

namespace VelvaDex
{
	public class CameraMotion
	{
		public class CameraMotionElement
		{
			public float positionFromX;
			public float positionFromY;
			public float positionFromZ;
			public float positionToX;
			public float positionToY;
			public float positionToZ;
			public float lookAtFromX;
			public float lookAtFromY;
			public float lookAtFromZ;
			public float lookAtToX;
			public float lookAtToY;
			public float lookAtToZ;
		}
		
		private CameraMotionElement[] element;
		private int activeId = 0;
		private float offset = 0.0f;

		public CameraMotion(string filename)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(CameraMotionElement[]));
			FileStream fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read);
			element = (CameraMotionElement[])serializer.Deserialize(fileStream);
			fileStream.Close();
		}
		
		public void SetState(int activeId, float offset)
		{
			this.activeId = activeId;
			this.offset = offset;
		}

		public void CreateMatrix(out Matrix4 projection, out Matrix4 view)
		{
			// activeId must be below GetCameraCount, because it indexes the array directly.
			CameraMotionElement elem = element[activeId];
			
			Vector3 cameraFrom;
			Vector3 cameraTo;
			
			float t = offset;
			// An offset from 0 to 1 maps r to 180 through 360 degrees, and (cos r + 1) / 2 then
			// runs from 0 to 1 with slow ends. For example, offset 0.25 gives r 225 and t about
			// 0.146, and offset 0.5 gives t 0.5.
			float r = t * 180.0f + 180.0f;
			t = ((float)Math.Cos(FMath.Radians(r)) + 1.0f) / 2.0f;
			
			cameraFrom.X = FMath.Lerp(elem.positionFromX, elem.positionToX, t);
			cameraFrom.Y = FMath.Lerp(elem.positionFromY, elem.positionToY, t);
			cameraFrom.Z = FMath.Lerp(elem.positionFromZ, elem.positionToZ, t);
			cameraTo.X = FMath.Lerp(elem.lookAtFromX, elem.lookAtToX, t);
			cameraTo.Y = FMath.Lerp(elem.lookAtFromY, elem.lookAtToY, t);
			cameraTo.Z = FMath.Lerp(elem.lookAtFromZ, elem.lookAtToZ, t);

			float aspectRatio = 480.0f / 272.0f;
			projection = Matrix4.Perspective(FMath.Radians(45.0f), aspectRatio, 100.0f, 5000.0f);
			view = Matrix4.LookAt(cameraFrom, cameraTo, Vector3.UnitY);
		}
		
		public int GetCameraCount()
		{
			return element.Length;
		}

	}
}
