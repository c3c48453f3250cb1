using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using LanraVia.Xml.Garmin.Extensions.TrackPointExtension;


namespace LanraVia.Xml.Tcx.v2 {
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2")]
	[System.Xml.Serialization.XmlRootAttribute("TrainingCenterDatabase", Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2", IsNullable=false)]
	public class TrainingCenterDatabase_t {
		
		private Folders_t foldersField;
		
		private ActivityList_t activitiesField;
		
		private Workout_t[] workoutsField;
		
		private Course_t[] coursesField;
		
		private AbstractSource_t authorField;
		
		private Extensions_t extensionsField;
		
		/// <remarks/>
		public Folders_t Folders {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return this.foldersField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				this.foldersField = value;
			}
		}
		
		/// <remarks/>
		public ActivityList_t Activities {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return this.activitiesField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				this.activitiesField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlArrayItemAttribute("Workout", IsNullable=false)]
		public Workout_t[] Workouts {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return this.workoutsField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				this.workoutsField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlArrayItemAttribute("Course", IsNullable=false)]
		public Course_t[] Courses {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return this.coursesField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				this.coursesField = value;
			}
		}
		
		/// <remarks/>
		public AbstractSource_t Author {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return this.authorField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				this.authorField = value;
			}
		}
		
		/// <remarks/>
		public Extensions_t Extensions {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return this.extensionsField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				this.extensionsField = value;
			}
		}
	}

	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2")]
	public class Folders_t {
		
		private History_t historyField;
		
		private Workouts_t workoutsField;
		
		private Courses_t coursesField;
		
		/// <remarks/>
		public History_t History {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return this.historyField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				this.historyField = value;
			}
		}
		
		/// <remarks/>
		public Workouts_t Workouts {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return this.workoutsField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				this.workoutsField = value;
			}
		}
		
		/// <remarks/>
		public Courses_t Courses {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return this.coursesField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				this.coursesField = value;
			}
		}
	}

	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2")]
	public class History_t {
		
		private HistoryFolder_t runningField;
		
		private HistoryFolder_t bikingField;
		
		private HistoryFolder_t otherField;
		
		private MultiSportFolder_t multiSportField;
		
		private Extensions_t extensionsField;
		
		/// <remarks/>
		public HistoryFolder_t Running {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return this.runningField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				this.runningField = value;
			}
		}
		
		/// <remarks/>
		public HistoryFolder_t Biking {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return this.bikingField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				this.bikingField = value;
			}
		}
		
		/// <remarks/>
		public HistoryFolder_t Other {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return this.otherField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				this.otherField = value;
			}
		}
		
		/// <remarks/>
		public MultiSportFolder_t MultiSport {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return this.multiSportField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				this.multiSportField = value;
			}
		}
		
		/// <remarks/>
		public Extensions_t Extensions {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return this.extensionsField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				this.extensionsField = value;
			}
		}
	}

	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2")]
	public class HistoryFolder_t {
		
		private HistoryFolder_t[] folderField;
		
		private ActivityReference_t[] activityRefField;
		
		private Week_t[] weekField;
		
		private string notesField;
		
		private Extensions_t extensionsField;
		
		private string nameField;
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute("Folder")]
		public HistoryFolder_t[] Folder {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return this.folderField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				this.folderField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute("ActivityRef")]
		public ActivityReference_t[] ActivityRef {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return this.activityRefField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				this.activityRefField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute("Week")]
		public Week_t[] Week {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return this.weekField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				this.weekField = value;
			}
		}
		
		/// <remarks/>
		public string Notes {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return this.notesField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				this.notesField = value;
			}
		}
		
		/// <remarks/>
		public Extensions_t Extensions {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return this.extensionsField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				this.extensionsField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string Name {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return this.nameField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				this.nameField = value;
			}
		}
	}

	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2")]
	public class ActivityReference_t {
		
		private System.DateTime idField;
		
		/// <remarks/>
		public System.DateTime Id {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				return this.idField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				this.idField = value;
			}
		}
	}
}
