// Stand-in per Telerik UI for WinForms (non servito qui): il modello a elementi (RadElement, primitive,
// RadButtonElement) che il codice legge e imposta sui controlli e sulle celle. Gli elementi tengono i valori
// impostati (ResetValue li toglie) e, dove stanno su un controllo WinForms, gli passano testo, colori e visibilità.
using System.Drawing.Drawing2D;
using Telerik.WinControls.Enumerations;
using Telerik.WinControls.UI;

namespace Telerik.WinControls
{
    public enum ElementVisibility { Visible, Hidden, Collapsed }
    public enum ValueResetFlags { Local }
    public enum DisplayStyle { ImageAndText, Text }
    public enum BorderBoxStyle { SingleBorder, FourBorders }
    public enum GradientStyles { Solid, Linear }
    public enum RadDropDownStyle { DropDown, DropDownList }

    /// <summary>Identificativo di una proprietà di un elemento, per ResetValue.</summary>
    public sealed class RadProperty
    {
        private readonly string _nome;
        internal RadProperty(string pNome) { _nome = pNome; }
        public override string ToString() { return _nome; }
    }

    public class RadElement
    {
        private static ToolTip _toolTip;
        private readonly Dictionary<RadProperty, object> _valori = new Dictionary<RadProperty, object>();
        private static readonly RadProperty VisibilityProperty = new RadProperty("Visibility");
        private string _toolTipText;

        /// <summary>Il controllo WinForms su cui l'elemento è disegnato (null per gli elementi delle celle).</summary>
        internal Control Proprietario { get; set; }

        public List<RadElement> Children { get; } = new List<RadElement>();
        public bool Enabled { get; set; } = true;

        public RadElement GetChildAt(int pIndice)
        {
            return Children[pIndice];
        }

        public string ToolTipText
        {
            get { return _toolTipText; }
            set
            {
                _toolTipText = value;
                if (Proprietario != null)
                {
                    _toolTip ??= new ToolTip();
                    _toolTip.SetToolTip(Proprietario, value);
                }
            }
        }

        public ElementVisibility Visibility
        {
            get { return (ElementVisibility)(Valore(VisibilityProperty) ?? ElementVisibility.Visible); }
            set { Imposta(VisibilityProperty, value); }
        }

        /// <summary>
        /// The flag is ignored, and the control is not told about the removal. A value already
        /// passed to the control stays on screen until it is set again. In Telerik, only the local
        /// value is reset and the element updates to match.
        /// </summary>
        public void ResetValue(RadProperty pProprieta, ValueResetFlags pFlags)
        {
            _valori.Remove(pProprieta);
        }

        internal object Valore(RadProperty pProprieta)
        {
            return _valori.TryGetValue(pProprieta, out object valore) ? valore : null;
        }

        internal void Imposta(RadProperty pProprieta, object pValore)
        {
            _valori[pProprieta] = pValore;
            if (Proprietario != null)
            {
                ApplicaAlProprietario(pProprieta, pValore);
            }
        }

        /// <summary>Passa al controllo proprietario il valore appena impostato, dove ha un senso per il controllo.</summary>
        internal virtual void ApplicaAlProprietario(RadProperty pProprieta, object pValore)
        {
        }

        /// <summary>Figlio a cui inoltrare il proprietario (i figli del pulsante ne seguono i colori).</summary>
        internal void AggiungiFiglio(RadElement pFiglio)
        {
            pFiglio.Proprietario = Proprietario;
            Children.Add(pFiglio);
        }
    }

    public class RadItem : VisualElement
    {
        private static readonly RadProperty TextProperty = new RadProperty("Text");

        public string Text
        {
            get { return (string)Valore(TextProperty) ?? ""; }
            set { Imposta(TextProperty, value); }
        }

        internal static RadProperty ProprietaTesto => TextProperty;
    }

    public class RootRadElement : RadElement
    {
    }

    /// <summary>Immagine vettoriale: qui solo portata da un controllo all'altro, mai disegnata.</summary>
    public class RadSvgImage
    {
    }

    public class RadToolTip : ToolTip
    {
        /// <summary>Mostra il testo vicino al puntatore del mouse per pDurata millisecondi.</summary>
        public void Show(string pTesto, int pDurata)
        {
            Form finestra = Form.ActiveForm;
            if (finestra == null)
            {
                return;
            }
            Point punto = finestra.PointToClient(Cursor.Position);
            Show(pTesto, finestra, punto.X + 16, punto.Y + 16, pDurata);
        }
    }
}

namespace Telerik.WinControls.Enumerations
{
    public enum ToggleState { Off, On }
    public enum ImageScaling { None }
}

namespace Telerik.WinControls.Primitives
{
    public class FillPrimitive : VisualElement
    {
        /// <summary>
        /// These extra gradient colours are only stored and never painted, and so is
        /// NumberOfColors. Telerik's FillPrimitive draws them.
        /// </summary>
        public Color BackColor2 { get; set; }
        public Color BackColor3 { get; set; }
        public Color BackColor4 { get; set; }
        public int NumberOfColors { get; set; } = 2;

        internal override void ApplicaAlProprietario(RadProperty pProprieta, object pValore)
        {
            if (pProprieta == BackColorProperty)
            {
                Proprietario.BackColor = (Color)pValore;
            }
        }
    }

    public class BorderPrimitive : VisualElement
    {
        /// <summary>
        /// Border colours, widths and style are only stored here and no border is drawn, unlike
        /// Telerik, where the primitive paints the border.
        /// </summary>
        public Color ForeColor2 { get; set; }
        public Color ForeColor3 { get; set; }
        public Color ForeColor4 { get; set; }
        public Color RightColor { get; set; }
        public BorderBoxStyle BoxStyle { get; set; }
        public float Width { get; set; } = 1f;
        public float LeftWidth { get; set; } = 1f;
        public float TopWidth { get; set; } = 1f;
        public float RightWidth { get; set; } = 1f;
        public float BottomWidth { get; set; } = 1f;
        public bool PaintUsingParentShape { get; set; } = true;
    }

    public class ImagePrimitive : VisualElement
    {
        public ImageScaling ImageScaling { get; set; }
        public ImageLayout ImageLayout { get; set; }
        public ContentAlignment Alignment { get; set; }
    }

    public class TextPrimitive : RadItem
    {
        /// <summary>
        /// LineLimit and Alignment are only stored. The text is laid out by the WinForms control,
        /// not by these properties as in Telerik.
        /// </summary>
        public bool LineLimit { get; set; } = true;
        public ContentAlignment Alignment { get; set; }

        internal override void ApplicaAlProprietario(RadProperty pProprieta, object pValore)
        {
            if (pProprieta == ForeColorProperty)
            {
                Proprietario.ForeColor = (Color)pValore;
            }
        }
    }
}

namespace Telerik.WinControls.Layouts
{
    public class ImageAndTextLayoutPanel : RadElement
    {
        public ContentAlignment Alignment { get; set; }
    }
}

namespace Telerik.WinControls.UI
{
    using Telerik.WinControls.Layouts;
    using Telerik.WinControls.Primitives;

    /// <summary>Sta in Telerik.WinControls.UI perché i file lo usano importando solo quello spazio di nomi.</summary>
    public class VisualElement : RadElement
    {
        public static readonly RadProperty BackColorProperty = new RadProperty("BackColor");
        public static readonly RadProperty ForeColorProperty = new RadProperty("ForeColor");
        public static readonly RadProperty FontProperty = new RadProperty("Font");

        public Color BackColor
        {
            get { return (Color)(Valore(BackColorProperty) ?? Color.Empty); }
            set { Imposta(BackColorProperty, value); }
        }

        public Color ForeColor
        {
            get { return (Color)(Valore(ForeColorProperty) ?? Color.Empty); }
            set { Imposta(ForeColorProperty, value); }
        }

        public Font Font
        {
            get { return (Font)Valore(FontProperty); }
            set { Imposta(FontProperty, value); }
        }

        public SmoothingMode SmoothingMode { get; set; }
        public bool StretchHorizontally { get; set; }
        public bool StretchVertically { get; set; }
        public bool AutoSize { get; set; } = true;
        public Size Size { get; set; }
        public Size MinSize { get; set; }
        public Size MaxSize { get; set; }
    }

    public class LightVisualElement : RadItem
    {
        public static readonly RadProperty NumberOfColorsProperty = new RadProperty("NumberOfColors");
        public static readonly RadProperty BorderColorProperty = new RadProperty("BorderColor");
        public static readonly RadProperty GradientStyleProperty = new RadProperty("GradientStyle");

        public int NumberOfColors
        {
            get { return (int)(Valore(NumberOfColorsProperty) ?? 2); }
            set { Imposta(NumberOfColorsProperty, value); }
        }

        public GradientStyles GradientStyle
        {
            get { return (GradientStyles)(Valore(GradientStyleProperty) ?? GradientStyles.Linear); }
            set { Imposta(GradientStyleProperty, value); }
        }

        public bool TextWrap { get; set; }
        public Image Image { get; set; }
        public Padding Padding { get; set; }
        public bool AutoToolTip { get; set; }
        public ContentAlignment TextAlignment { get; set; } = ContentAlignment.MiddleLeft;
    }

    public class RadButtonItem : RadItem
    {
        private Image _image;
        private ContentAlignment _imageAlignment = ContentAlignment.MiddleCenter;

        public DisplayStyle DisplayStyle { get; set; } = DisplayStyle.ImageAndText;

        public Image Image
        {
            get { return _image; }
            set { _image = value; if (Proprietario is ButtonBase b) b.Image = value; }
        }

        public ContentAlignment ImageAlignment
        {
            get { return _imageAlignment; }
            set { _imageAlignment = value; if (Proprietario is ButtonBase b) b.ImageAlign = value; }
        }
    }

    /// <summary>
    /// L'elemento di un pulsante: i figli sono [FillPrimitive, ImageAndTextLayoutPanel{ImagePrimitive, TextPrimitive},
    /// BorderPrimitive], come li percorre il codice del designer. Sul controllo ne passa testo, colori e visibilità.
    /// </summary>
    public class RadButtonElement : RadButtonItem
    {
        public RadButtonElement() : this(null)
        {
        }

        internal RadButtonElement(Control pProprietario)
        {
            Proprietario = pProprietario;
            ImagePrimitive = new ImagePrimitive();
            BorderElement = new BorderPrimitive();
            AggiungiFiglio(new FillPrimitive());
            var layout = new ImageAndTextLayoutPanel();
            AggiungiFiglio(layout);
            layout.AggiungiFiglio(ImagePrimitive);
            layout.AggiungiFiglio(new TextPrimitive());
            AggiungiFiglio(BorderElement);
        }

        public event EventHandler Click;

        public BorderPrimitive BorderElement { get; }
        public ImagePrimitive ImagePrimitive { get; }
        public bool ShowBorder { get; set; } = true;

        internal void EseguiClick()
        {
            if (Enabled && Visibility == ElementVisibility.Visible)
            {
                Click?.Invoke(this, EventArgs.Empty);
            }
        }

        internal override void ApplicaAlProprietario(RadProperty pProprieta, object pValore)
        {
            if (pProprieta == ProprietaTesto)
            {
                Proprietario.Text = (string)pValore;
            }
            else if (pProprieta == ForeColorProperty)
            {
                Proprietario.ForeColor = (Color)pValore;
            }
            else if (pValore is ElementVisibility visibilita)
            {
                // Un elemento del pulsante non visibile nasconde il pulsante stesso.
                Proprietario.Visible = visibilita == ElementVisibility.Visible;
            }
        }
    }

    /// <summary>Elemento in primo piano di un controllo: ne riporta la visibilità sul controllo.</summary>
    public class RadPictureBoxElement : LightVisualElement
    {
        internal RadPictureBoxElement(Control pProprietario)
        {
            Proprietario = pProprietario;
        }

        internal override void ApplicaAlProprietario(RadProperty pProprieta, object pValore)
        {
            if (pValore is ElementVisibility visibilita)
            {
                Proprietario.Visible = visibilita == ElementVisibility.Visible;
            }
        }
    }

    public class ShapedItem : RadItem
    {
    }
}
