using System.Windows.Forms;

public class TrayLabelsComponent : System.ComponentModel.Component {
	private global::System.ComponentModel.IContainer components;
    public global::System.Windows.Forms.Label StatusLabel;
    public global::System.Windows.Forms.Label DetailLabel;
    private static TrayLabelsComponent instance = new TrayLabelsComponent();


    public static TrayLabelsComponent GetInstance() {
		return instance;
	}

    public TrayLabelsComponent()
	 : base() {
		this.InitializeComponent();
	}

    public TrayLabelsComponent(global::System.ComponentModel.IContainer container)
	 : base() {
		container.Add((global::System.ComponentModel.IComponent)this);
		this.InitializeComponent();
	}

    protected override void Dispose(bool disposing) {
		if(disposing && this.components != null) {
			this.components.Dispose();
		}

		base.Dispose(disposing);
	}

    private void InitializeComponent() {
		global::System.ComponentModel.ComponentResourceManager resourceManager = new global::System.ComponentModel.ComponentResourceManager(typeof(TrayLabelsComponent));
		this.StatusLabel = new global::System.Windows.Forms.Label();
		this.DetailLabel = new global::System.Windows.Forms.Label();
		resourceManager.ApplyResources(this.StatusLabel, Localization.Messages.ac());
		this.StatusLabel.Name = Localization.Messages.ac();
		this.StatusLabel.UseMnemonic = false;
		resourceManager.ApplyResources(this.DetailLabel, Localization.Messages.aD());
		this.DetailLabel.Name = Localization.Messages.aD();
		this.DetailLabel.UseMnemonic = false;
	}
}
