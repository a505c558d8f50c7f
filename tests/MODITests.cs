/*
 * Tests preset serialization, the preset schema, Configs and two dialogs using real plug-in and
 * writer classes. Helpers build a Resize plug-in with a fixed uid, a three-entry Resize parameter
 * array, initialized writers and a schema validator fed by XMLSchema. DialogOwner builds a
 * MainForm by reflection with only the fields the dialogs use. This lets AddImageModifierForm and
 * LoadPreset be shown and clicked in-process, with their effects read from the grid and the writer
 * list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using MODI;
using Plugin;
using Xunit;

public class MODITests {
    static ResizePlugin.ResizePlugin Resize() {
        // The uid is set by hand so that Serialize writes a known value.
        return new ResizePlugin.ResizePlugin() { uid = "ResizePlugin.ResizePlugin" };
    }

    static Parameter[] ResizeParameters(string width) {
        // Index 1 is Width, which the dialog tests read back through GetParameters()[1].
        return new Parameter[] {
            new Parameter(typeof(bool), "Maintain Aspect Ratio", true),
            new Parameter(typeof(string), "Width", width),
            new Parameter(typeof(string), "Height", "0") };
    }

    static T Writer<T>() where T : OPlugin, new() {
        string msg;
        T w = new T() { uid = typeof(T).FullName };
        // Initialize must succeed before a writer is used; the test fails here otherwise.
        Assert.True(w.Initialize(out msg));
        return w;
    }

    static List<string> Validate(string xml) {
        XmlSchemaSet set = new XmlSchemaSet();
        // The schema is added with an empty target namespace because the preset elements carry
        // none.
        set.Add("", XmlReader.Create(new StringReader(new XMLSchema().getSchema())));
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(xml);
        doc.Schemas = set;
        List<string> errors = new List<string>();
        // Validation messages are collected and not thrown, so a test can assert that the list is
        // empty or not empty.
        doc.Validate((s, e) => errors.Add(e.Message));
        return errors;
    }

    // A MainForm whose constructor never runs (it would scan the test host's folder for plug-ins
    // and block on a message box); only the fields the dialogs reach through it are filled.
    static MainForm DialogOwner(List<Plugin.Plugin> plugins, ComboBox writers, DataGridView modifiers) {
        MainForm f = (MainForm)FormatterServices.GetUninitializedObject(typeof(MainForm));
        // Finalization is suppressed so the form's finalizer never runs on an object whose
        // constructor never ran.
        GC.SuppressFinalize(f);
        BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
        // The private fields are found by name, so renaming them in MainForm breaks these tests
        // here.
        typeof(MainForm).GetField("availablePlugins", flags).SetValue(f, plugins);
        typeof(MainForm).GetField("cbWriterList", flags).SetValue(f, writers);
        typeof(MainForm).GetField("dgvImageModifiers", flags).SetValue(f, modifiers);
        f.dgvFilesList = new DataGridView();
        f.presets = new Presets();
        return f;
    }

    static DataGridView ModifierGrid() {
        // With no new-row placeholder, Rows.Count counts only added modifiers.
        DataGridView grid = new DataGridView() { AllowUserToAddRows = false };
        // One column; the dialog tests read the ImageModifier back from Cells[0].Value.
        grid.Columns.Add("SelectedModifiers", "Selected Image Modifiers");
        return grid;
    }

    [Fact]
    public void PresetsSerializeToXmlTheSchemaAccepts() {
        Presets presets = new Presets();
        ImageModifier[] chain = {
            new ImageModifier(Resize(), ResizeParameters("90")),
            new ImageModifier(new AutoLevel.AutoLevelPLugin() { uid = "AutoLevel.AutoLevelPLugin" }, null) };
        presets.SavePreset("Web", new ImageModifier[] { chain[1] }, Writer<DrameRex.BMPWriter>());
        // A name equal but for case and spaces overwrites the stored preset.
        presets.SavePreset(" web ", chain, Writer<DrameRex.JPGWriter>());
        // Both saves left a single name, spelled as first saved.
        Assert.Equal(new[] { "Web" }, presets.getPresetNames());
        string saved = chain[0].Serialize();
        // SetParameters swaps chain[0]'s array, so the later match with saved shows that the
        // preset holds its own modifier.
        chain[0].SetParameters(ResizeParameters("120")); // editing the chain later leaves the preset as saved

        string xml = presets.Serialize();
        Assert.Empty(Validate(xml));
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(xml);
        Assert.Equal(saved, doc.SelectSingleNode("/presets/preset/plugin").OuterXml);
        Assert.Equal("<plugin uid=\"ResizePlugin.ResizePlugin\"><parameter type=\"System.Boolean\" name=\"Maintain Aspect Ratio\" value=\"True\" />"
            + "<parameter type=\"System.String\" name=\"Width\" value=\"90\" /><parameter type=\"System.String\" name=\"Height\" value=\"0\" /></plugin>",
            saved);
        // A null parameter array serializes as a plugin element with no parameter children.
        Assert.Equal(0, doc.SelectNodes("/presets/preset/plugin[@uid='AutoLevel.AutoLevelPLugin']/parameter").Count);
        Assert.Equal("DrameRex.JPGWriter", doc.SelectSingleNode("/presets/preset/writer/@uid").Value);
        // The JPG writer writes four parameter elements.
        Assert.Equal(4, doc.SelectNodes("/presets/preset/writer/parameter").Count);
    }

    [Fact]
    public void SchemaRejectsWhatSerializeNeverWrites() {
        string p = "<parameter type=\"System.String\" name=\"n\" value=\"v\" />";
        // Plugins followed by a single writer are valid.
        Assert.Empty(Validate("<presets><preset name=\"a\"><plugin uid=\"x\">" + p + "</plugin><writer uid=\"w\" /></preset></presets>"));
        // No more than one writer.
        Assert.NotEmpty(Validate("<presets><preset name=\"a\"><writer uid=\"w\" /><writer uid=\"w\" /></preset></presets>"));
        // The writer must come after the plugins.
        Assert.NotEmpty(Validate("<presets><preset name=\"a\"><writer uid=\"w\" /><plugin uid=\"x\" /></preset></presets>"));
        // A preset needs a name.
        Assert.NotEmpty(Validate("<presets><preset><plugin uid=\"x\" /></preset></presets>"));
        // A plugin needs a uid.
        Assert.NotEmpty(Validate("<presets><preset name=\"a\"><plugin /></preset></presets>"));
        // A parameter needs a type.
        Assert.NotEmpty(Validate("<presets><preset name=\"a\"><plugin uid=\"x\"><parameter name=\"n\" value=\"v\" /></plugin></preset></presets>"));
        // Only plugin and writer elements are allowed.
        Assert.NotEmpty(Validate("<presets><preset name=\"a\"><filter uid=\"x\" /></preset></presets>"));
    }

    [Fact]
    public void ConfigsStartWithDefaultsAndReadBackWhatWasSaved() {
        string folder = Path.Combine(Path.GetTempPath(), "moditests-" + Guid.NewGuid());
        Directory.CreateDirectory(folder);
        try {
            Configs configs = new Configs();
            // A new folder has no Config.xml, so only the defaults are present.
            configs.load(folder);
            Assert.True((bool)configs.getConfig("checkupdate"));
            Assert.NotEqual("", configs.getConfig("defaultoutdir").ToString().Trim());

            // A path containing a space checks that the value passes through the XML attribute
            // intact.
            configs.setConfig("defaultoutdir", "/tmp/out put");
            configs.setConfig("checkupdate", false);
            configs.saveConfig();
            Configs reread = new Configs();
            reread.load(folder);
            Assert.Equal("/tmp/out put", reread.getConfig("defaultoutdir"));
            Assert.False((bool)reread.getConfig("checkupdate"));
        } finally {
            // The folder and its Config.xml are removed even when an assertion fails.
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void AddImageModifierFormAddsThenEditsAModifier() {
        ResizePlugin.ResizePlugin resize = Resize();
        DataGridView grid = ModifierGrid();
        MainForm owner = DialogOwner(new List<Plugin.Plugin> { new AutoLevel.AutoLevelPLugin(), resize }, new ComboBox(), grid);

        AddImageModifierForm add = new AddImageModifierForm(owner);
        add.Show();
        ((ListBox)add.Controls["lstPlugins"]).SelectedItem = resize;
        Button ok = (Button)add.Controls["cmdOK"];
        ResizePlugin.ParametersPanel panel = (ResizePlugin.ParametersPanel)add.Controls["pnlParameters"].Controls[0];
        // Non-numeric text makes the panel call the error delegate, which disables OK.
        panel.cmbResizeSize.Text = "abc";
        Assert.False(ok.Enabled);
        Assert.Equal("Invalid max width/height value.", add.Controls["lblMessage"].Text);
        panel.cmbResizeSize.Text = "200";
        Assert.True(ok.Enabled);
        // OK adds the modifier through MainForm and calls Close; the dialog was shown modelessly,
        // so it is disposed.
        ok.PerformClick();
        Assert.True(add.IsDisposed);
        Assert.Equal(1, grid.Rows.Count);
        ImageModifier modifier = (ImageModifier)grid.Rows[0].Cells[0].Value;
        Assert.Same(resize, modifier.GetPlugin());
        Assert.Equal("200", modifier.GetParameters()[1].GetValue());

        AddImageModifierForm edit = new AddImageModifierForm(owner, modifier);
        edit.Show();
        panel = (ResizePlugin.ParametersPanel)edit.Controls["pnlParameters"].Controls[0];
        Assert.Equal("200", panel.cmbResizeSize.Text);
        panel.cmbResizeSize.Text = "300";
        ((Button)edit.Controls["cmdOK"]).PerformClick();
        // Editing changes the existing modifier in place and adds no row.
        Assert.Equal(1, grid.Rows.Count);
        Assert.Equal("300", modifier.GetParameters()[1].GetValue());
    }

    [Fact]
    public void LoadPresetPutsBackTheChainAndTheWriter() {
        ComboBox writers = new ComboBox();
        DrameRex.JPGWriter jpg = Writer<DrameRex.JPGWriter>();
        DrameRex.BMPWriter bmp = Writer<DrameRex.BMPWriter>();
        writers.Items.AddRange(new object[] { jpg, bmp });
        writers.SelectedIndex = 0;
        DataGridView grid = ModifierGrid();
        MainForm owner = DialogOwner(new List<Plugin.Plugin>(), writers, grid);
        DrameRex.BMPWriter stored = Writer<DrameRex.BMPWriter>();
        // A separate writer object with its own setting, to check that loading copies settings
        // onto the writer in the list.
        stored.prependFileName = "web_";
        owner.presets.addPreset("Web", new[] { new ImageModifier(Resize(), ResizeParameters("50%")) }, stored);

        LoadPreset load = new LoadPreset(owner);
        load.Show();
        ListBox names = (ListBox)load.Controls["lstPresetNames"];
        Button cmdLoad = (Button)load.Controls["cmdLoad"];
        Assert.Equal("Web", Assert.Single(names.Items));
        // Nothing is selected yet, so Load is disabled.
        Assert.False(cmdLoad.Enabled);
        names.SelectedIndex = 0;
        cmdLoad.PerformClick();
        Assert.True(load.IsDisposed);
        Assert.Equal(1, grid.Rows.Count);
        Assert.Equal("50%", ((ImageModifier)grid.Rows[0].Cells[0].Value).GetParameters()[1].GetValue());
        // Loading selects the list's own BMP writer, not the stored instance, and gives it the
        // stored prependFileName.
        Assert.Same(bmp, writers.SelectedItem);
        Assert.Equal("web_", bmp.prependFileName);
    }
}
