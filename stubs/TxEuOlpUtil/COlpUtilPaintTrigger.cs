// Stand-in for the host's OLP framework (TxEuOlpUtil): paint triggers, the events (open, close or change brush)
// placed along a paint path at a position relative to the location they belong to.
using System;
using Tecnomatix.Engineering;

namespace TxEuOlpUtil
{
	/// <summary>The axis and position of a paint event relative to its location.</summary>
	public struct tOlpUtilEventAxisAndPosition
	{
		public EnumOlpUtilAxis Axis;
		public double Position;
		public tOlpUtilEventAxisAndPosition(EnumOlpUtilAxis axis, double position) { Axis = axis; Position = position; }
	}

	/// <summary>A paint trigger: a frame attached to its location, with its action and brush as parameters.</summary>
	public class COlpUtilPaintTrigger : COlpUtilRoboticTrigger
	{
		private const string C_ATTR_PAINT_ACTION = "OLP_PAINT_ACTION";
		private const string C_ATTR_BRUSH_NAME = "OLP_BRUSH_NAME";

		protected COlpUtilApplicationLayer m_app;
		private readonly TxFrame m_trigger;
		private readonly COlpUtilLocation m_parent;

		public COlpUtilPaintTrigger(TxFrame trigger, COlpUtilLocation parent, COlpUtilApplicationLayer app)
		{
			m_trigger = trigger; m_parent = parent; m_app = app;
		}
		protected COlpUtilPaintTrigger(COlpUtilPaintTrigger trigger) : this(trigger.m_trigger, trigger.m_parent, trigger.m_app) { }

		public string Name { get { return m_trigger.Name; } set { m_trigger.Name = value; } }
		public COlpUtilLocation ParentLocation { get { return m_parent; } }
		public TxTransformation AbsoluteLocation { get { return m_trigger.AbsoluteLocation; } set { m_trigger.AbsoluteLocation = value; } }
		public EnumOlpUtilPaintAction PaintAction
		{
			get { object o = m_trigger.GetParameter(C_ATTR_PAINT_ACTION); return o == null ? EnumOlpUtilPaintAction.UNDEFINED : (EnumOlpUtilPaintAction)(int)o; }
			set { m_trigger.SetParameter(C_ATTR_PAINT_ACTION, (int)value); }
		}
		public string BrushName
		{
			get { return m_trigger.GetParameter(C_ATTR_BRUSH_NAME) as string; }
			set { m_trigger.SetParameter(C_ATTR_BRUSH_NAME, value); }
		}
		public int GetIntParameter(string name)
		{
			object o = m_trigger.GetParameter(name);
			return o == null ? COlpUtilMisc.C_INT_UNINITIALIZED : Convert.ToInt32(o);
		}
		public void SetIntParameter(string name, int value) { m_trigger.SetParameter(name, value); }

		/// <summary>
		/// The axis of the parent location's reference along which the path runs most (the direction from the
		/// previous location to the parent location).
		/// </summary>
		public EnumOlpUtilAxis ComputeEventMainAxis()
		{
			if (m_parent == null || m_parent.ParentOperation == null) return EnumOlpUtilAxis.UNDEFINED;
			COlpUtilLocation prev = m_parent.ParentOperation.GetPreviousLocation(m_parent);
			if (prev == null) return EnumOlpUtilAxis.UNDEFINED;
			TxVector d = m_parent.RelativeCoordinates.Translation - prev.RelativeCoordinates.Translation;
			double ax = Math.Abs(d.X), ay = Math.Abs(d.Y), az = Math.Abs(d.Z);
			if (ax == 0 && ay == 0 && az == 0) return EnumOlpUtilAxis.UNDEFINED;
			if (ax >= ay && ax >= az) return EnumOlpUtilAxis.X_AXIS;
			return ay >= az ? EnumOlpUtilAxis.Y_AXIS : EnumOlpUtilAxis.Z_AXIS;
		}
	}
}
