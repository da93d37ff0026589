/*
 * Supplies Italian texts for the built-in captions, menu items, tooltips and messages of Telerik's
 * RadGridView. The grid asks its localization provider for each text by an identifier, and the
 * single override here answers from one switch over those identifiers, returning each translated
 * literal directly. Most identifiers are code-style keys grouped by the dialog or feature they
 * belong to, while a few are English phrases used as keys, so the key text must match exactly,
 * punctuation and bracketed tokens included. The class has no fields, so each answer depends only
 * on the identifier passed in.
 */
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Localization;

namespace TestScrapingLauncher.Forms.Controlli
{
    /// <summary>
    /// Inheriting from RadGridLocalizationProvider is what lets an instance act as the grid's text
    /// source; only GetLocalizedString is overridden, so the base class keeps the rest of its
    /// behaviour.
    /// </summary>
    public class CTelerikGridLocalization : RadGridLocalizationProvider
    {
        /// <summary>
        /// The id is compared with each case label exactly and case-sensitively, since a C# string
        /// switch uses ordinal comparison: "FilterFunctionIsNull" yields "È nullo", while
        /// "filterfunctionisnull" or the same key with a trailing space matches nothing and ends at
        /// the final return. Adding a translation means adding a case whose label is spelled
        /// exactly as the grid sends it; duplicate case labels do not compile, so each identifier
        /// maps to one text only.
        /// </summary>
        public override string GetLocalizedString(string id)
        {
            switch (id)
            {
                // Singular and plural variants such as PleaseSetValidCellValue and
                // PleaseSetValidCellValues are distinct keys, and each needs its own entry.
                case "PleaseSelectValidCellValue": return "Seleziona un valore di cella valido";
                case "PleaseSetValidCellValue": return "Imposta un valore di cella valido";
                case "PleaseSetValidCellValues": return "Imposta valori di cella validi";
                case "PleaseSetValidExpression": return "Imposta un'espressione valida";

                #region ConditionalFormattingDialog
                case "ConditionalFormattingItem": return "Elemento";
                case "InvalidParameters": return "Parametri non validi";
                #endregion

                #region FilterFunction
                // The FilterFunction keys here and the FilterOperator keys below map to the same
                // Italian words pair by pair, and editing one family does not change the other;
                // the operator family also has IsLike, NotIsLike, IsContainedIn and
                // NotIsContainedIn, with no function counterpart. FilterFunctionsBetween and
                // FilterFunctionsCustom carry "Functions" with an s while the others use
                // "Function", and each label must stay exactly as written to keep matching.
                case "FilterFunctionsBetween": return "Tra";
                case "FilterFunctionContains": return "Contiene";
                case "FilterFunctionDoesNotContain": return "Non contiene";
                case "FilterFunctionEndsWith": return "Termina con";
                case "FilterFunctionEqualTo": return "Uguale a";
                case "FilterFunctionGreaterThan": return "Maggiore di";
                case "FilterFunctionGreaterThanOrEqualTo": return "Maggiore o uguale a";
                // Empty and null are kept apart: "È vuoto" for IsEmpty and "È nullo" for IsNull,
                // with the negations "Non è vuoto" and "Non è nullo" further down.
                case "FilterFunctionIsEmpty": return "È vuoto";
                case "FilterFunctionIsNull": return "È nullo";
                case "FilterFunctionLessThan": return "Minore di";
                case "FilterFunctionLessThanOrEqualTo": return "Minore o uguale a";
                case "FilterFunctionNoFilter": return "Nessun filtro";
                case "FilterFunctionNotBetween": return "Non tra";
                case "FilterFunctionNotEqualTo": return "Non uguale a";
                case "FilterFunctionNotIsEmpty": return "Non è vuoto";
                case "FilterFunctionNotIsNull": return "Non è nullo";
                case "FilterFunctionStartsWith": return "Inizia con";
                case "FilterFunctionsCustom": return "Personalizzato";
                #endregion

                #region FilterOperator
                case "FilterOperatorBetween": return "Tra";
                case "FilterOperatorContains": return "Contiene";
                case "FilterOperatorDoesNotContain": return "Non contiene";
                case "FilterOperatorEndsWith": return "Termina con";
                case "FilterOperatorEqualTo": return "Uguale a";
                case "FilterOperatorGreaterThan": return "Maggiore di";
                case "FilterOperatorGreaterThanOrEqualTo": return "Maggiore o uguale a";
                case "FilterOperatorIsEmpty": return "È vuoto";
                case "FilterOperatorIsNull": return "È nullo";
                case "FilterOperatorLessThan": return "Minore di";
                case "FilterOperatorLessThanOrEqualTo": return "Minore o uguale a";
                case "FilterOperatorNoFilter": return "Nessun filtro";
                case "FilterOperatorNotBetween": return "Non tra";
                case "FilterOperatorNotEqualTo": return "Non uguale a";
                case "FilterOperatorNotIsEmpty": return "Non è vuoto";
                case "FilterOperatorNotIsNull": return "Non è nullo";
                case "FilterOperatorStartsWith": return "Inizia con";
                case "FilterOperatorIsLike": return "Simile a";
                case "FilterOperatorNotIsLike": return "Non simile a";
                case "FilterOperatorIsContainedIn": return "Contenuto in";
                case "FilterOperatorNotIsContainedIn": return "Non contenuto in";
                case "FilterOperatorCustom": return "Personalizzato";

                #endregion

                #region CustomFilterDialog
                case "CustomFilterMenuItem": return "Personalizzato";
                // The {0} token is a composite-format placeholder and has to survive in the
                // Italian text; formatting this caption with the value "Prezzo" gives "Dialogo
                // Filtro RadGridView [Prezzo]", while removing the token would drop that value
                // from the caption.
                case "CustomFilterDialogCaption": return "Dialogo Filtro RadGridView [{0}]";
                case "CustomFilterDialogLabel": return "Mostra righe dove:";
                // "E" and "Oppure" are the texts for the And and Or choices of this dialog; the
                // same words come back under FilterLogicalOperatorAnd and FilterLogicalOperatorOr
                // as separate keys, so each must be changed on its own.
                case "CustomFilterDialogRbAnd": return "E";
                case "CustomFilterDialogRbOr": return "Oppure";
                case "CustomFilterDialogBtnOk": return "OK";
                case "CustomFilterDialogBtnCancel": return "Annulla";
                case "CustomFilterDialogCheckBoxNot": return "Non";
                case "CustomFilterDialogTrue": return "Vero";
                case "CustomFilterDialogFalse": return "Falso";
                #endregion

                #region FilterMenu
                case "FilterMenuBlanks": return "Vuoti";
                case "FilterMenuAvailableFilters": return "Filtri disponibili";
                case "FilterMenuSearchBoxText": return "Cerca...";
                case "FilterMenuClearFilters": return "Cancella filtro";
                case "FilterMenuButtonOK": return "OK";
                case "FilterMenuButtonCancel": return "Annulla";
                // "Tutto" and "Tutti i risultati di ricerca" are separate keys for selecting
                // everything and selecting all search results, as are "Nullo" and "Non nullo".
                case "FilterMenuSelectionAll": return "Tutto";
                case "FilterMenuSelectionAllSearched": return "Tutti i risultati di ricerca";
                case "FilterMenuSelectionNull": return "Nullo";
                case "FilterMenuSelectionNotNull": return "Non nullo";
                // This key is an English sentence ending with a colon rather than a code-style
                // name; the id must carry the same colon and spacing, otherwise the result is an
                // empty string instead of "Filtra per date specifiche:".
                case "Filter by specific dates:": return "Filtra per date specifiche:";
                case "FilterFunctionToday": return "Oggi";
                case "FilterFunctionYesterday": return "Ieri";
                case "FilterFunctionDuringLast7days": return "Durante gli ultimi 7 giorni";
                case "FilterLogicalOperatorAnd": return "E";
                case "FilterLogicalOperatorOr": return "Oppure";
                case "FilterCompositeNotOperator": return "NON";
                #endregion

                #region RadGridView
                // Keys ending in MenuItem are menu item labels of the grid; UngroupThisColumn and
                // AddNewRowString follow a different naming pattern but are matched the same way,
                // by exact key.
                case "DeleteRowMenuItem": return "Elimina riga";
                case "SortAscendingMenuItem": return "Ordina in ordine ascendente";
                case "SortDescendingMenuItem": return "Ordina in ordine discendente";
                case "ClearSortingMenuItem": return "Cancella ordinamento";
                case "ConditionalFormattingMenuItem": return "Formattazione condizionale";
                case "GroupByThisColumnMenuItem": return "Raggruppa per questa colonna";
                case "UngroupThisColumn": return "Annulla raggruppamento per questa colonna";
                case "ColumnChooserMenuItem": return "Selettore di colonne";
                case "HideMenuItem": return "Nascondi colonna";
                case "HideGroupMenuItem": return "Nascondi gruppo";
                case "UnpinMenuItem": return "Scollega colonna";
                case "UnpinRowMenuItem": return "Scollega riga";
                case "PinMenuItem": return "Stato collegato";
                case "PinAtLeftMenuItem": return "Collega a sinistra";
                case "PinAtRightMenuItem": return "Collega a destra";
                case "PinAtBottomMenuItem": return "Collega in basso";
                case "PinAtTopMenuItem": return "Collega in alto";
                case "BestFitMenuItem": return "Adatta larghezza";
                case "PasteMenuItem": return "Incolla";
                case "EditMenuItem": return "Modifica";
                case "ClearValueMenuItem": return "Cancella valore";
                case "CopyMenuItem": return "Copia";
                case "CutMenuItem": return "Taglia";
                case "AddNewRowString": return "Clicca qui per aggiungere una nuova riga";
                #endregion

                #region ConditionalFormattingForm
                // Texts of the conditional formatting rules manager: caption, field labels, group
                // titles, check boxes and the Add, Remove, OK, Cancel and Apply buttons, told
                // apart by the Lbl, Grp, Chk and Btn parts of the keys.
                case "ConditionalFormattingSortAlphabetically": return "Ordina colonne in ordine alfabetico";
                case "ConditionalFormattingCaption": return "Gestore regole formattazione condizionale";
                case "ConditionalFormattingLblColumn": return "Formatta solo le celle con";
                case "ConditionalFormattingLblName": return "Nome regola";
                case "ConditionalFormattingLblType": return "Valore della cella";
                case "ConditionalFormattingLblValue1": return "Valore 1";
                case "ConditionalFormattingLblValue2": return "Valore 2";
                case "ConditionalFormattingGrpConditions": return "Regole";
                case "ConditionalFormattingGrpProperties": return "Proprietà regola";
                case "ConditionalFormattingChkApplyToRow": return "Applica questa formattazione a tutta la riga";
                case "ConditionalFormattingChkApplyOnSelectedRows": return "Applica questa formattazione se la riga è selezionata";
                case "ConditionalFormattingBtnAdd": return "Aggiungi nuova regola";
                case "ConditionalFormattingBtnRemove": return "Rimuovi";
                case "ConditionalFormattingBtnOK": return "OK";
                case "ConditionalFormattingBtnCancel": return "Annulla";
                case "ConditionalFormattingBtnApply": return "Applica";
                #endregion

                #region RuleDescription
                // Another English phrase used as key, with a trailing colon; the Italian value has
                // no colon, so the result reads "La regola si applica a" with nothing after it.
                case "Rule applies on:": return "La regola si applica a";
                #endregion

                #region RuleTypes
                // "Expression" here and ConditionalFormattingTextBoxExpression further down both
                // yield "Espressione", so the two places show the same word.
                case "Condition": return "Condizione";
                case "Expression": return "Espressione";
                #endregion

                #region RuleConditions
                // Rule conditions are keyed by their full English wording, and the [Value1] and
                // [Value2] tokens are copied unchanged into the Italian text so that whatever
                // substitutes them still finds them; substituting 5 and 10 into "è tra [Value1] e
                // [Value2]" gives "è tra 5 e 10". "[Choose one]" keeps its square brackets in both
                // key and value.
                case "[Choose one]": return "[Scegli una]";
                case "equals to [Value1]": return "uguale a [Value1]";
                case "is not equal to [Value1]": return "non uguale a [Value1]";
                case "starts with [Value1]": return "inizia con [Value1]";
                case "ends with [Value1]": return "termina con [Value1]";
                case "contains [Value1]": return "contiene [Value1]";
                case "does not contain [Value1]": return "non contiene [Value1]";
                case "is greater than [Value1]": return "è maggiore di [Value1]";
                case "is greater than or equal [Value1]": return "è maggiore o uguale a [Value1]";
                case "is less than [Value1]": return "è minore di [Value1]";
                case "is less than or equal to [Value1]": return "è minore o uguale a [Value1]";
                case "is between [Value1] and [Value2]": return "è tra [Value1] e [Value2]";
                case "is not between [Value1] and [Value1]": return "non è tra [Value1] e [Value1]";
                #endregion

                #region RuleEditControl
                case "ConditionalFormattingLblFormat": return "Formato";
                case "ConditionalFormattingBtnExpression": return "Editor di espressioni";
                case "ConditionalFormattingTextBoxExpression": return "Espressione";
                #endregion

                #region RuleEditPropretyGrid
                // "CaseSensitive" is returned in English, the same as the end of its key, while
                // the other property-grid labels are translated.
                case "ConditionalFormattingPropertyGridCaseSensitive": return "CaseSensitive";
                case "ConditionalFormattingPropertyGridCellBackColor": return "Colore sfondo cella";
                case "ConditionalFormattingPropertyGridCellForeColor": return "Colore testo cella";
                case "ConditionalFormattingPropertyGridEnabled": return "Abilitato";
                case "ConditionalFormattingPropertyGridRowBackColor": return "Colore sfondo riga";
                case "ConditionalFormattingPropertyGridRowForeColor": return "Colore testo riga";
                case "ConditionalFormattingPropertyGridRowTextAlignment": return "Allineamento testo riga";
                case "ConditionalFormattingPropertyGridTextAlignment": return "Allineamento testo";
                case "ConditionalFormattingPropertyGridCellFont": return "Mio carattere di cella";
                case "ConditionalFormattingPropertyGridCellFontDescription": return "La mia descrizione del carattere";
                // Each key ending in Description gives the explanatory sentence for the
                // property-grid label whose key has the same stem without that suffix;
                // ConditionalFormattingPropertyGridEnabledDescription, for example, goes with
                // ConditionalFormattingPropertyGridEnabled, "Abilitato".
                case "ConditionalFormattingPropertyGridCaseSensitiveDescription": return "Determina se verranno effettuate confronti sensibili alle maiuscole e minuscole quando si valutano i valori delle stringhe.";
                case "ConditionalFormattingPropertyGridCellBackColorDescription": return "Inserisci il colore di sfondo da utilizzare per la cella.";
                case "ConditionalFormattingPropertyGridCellForeColorDescription": return "Inserisci il colore del testo da utilizzare per la cella.";
                case "ConditionalFormattingPropertyGridEnabledDescription": return "Determina se la condizione è abilitata (può essere valutata e applicata).";
                case "ConditionalFormattingPropertyGridRowBackColorDescription": return "Inserisci il colore di sfondo da utilizzare per l'intera riga.";
                case "ConditionalFormattingPropertyGridRowForeColorDescription": return "Inserisci il colore del testo da utilizzare per l'intera riga.";
                // ApplyToRow and true stay in English inside the sentence, as identifiers rather
                // than translated words.
                case "ConditionalFormattingPropertyGridRowTextAlignmentDescription": return "Inserisci l'allineamento da utilizzare per i valori delle celle, quando ApplyToRow è true.";
                case "ConditionalFormattingPropertyGridTextAlignmentDescription": return "Inserisci l'allineamento da utilizzare per i valori delle celle.";
                #endregion

                #region ColumnChooserForm
                case "ColumnChooserFormCaption": return "Selettore di colonne";
                // The \n escape is a newline, splitting the message into two lines right after
                // "griglia".
                case "ColumnChooserFormMessage": return "Trascina qui l'intestazione di una colonna dalla griglia\nper rimuoverla dalla vista attuale.";
                #endregion

                #region GroupPanel
                case "GroupingPanelDefaultMessage": return "Trascina qui una colonna per raggruppare per questa colonna.";
                case "GroupingPanelHeader": return "Raggruppa per:";
                #endregion

                #region PagingToolBar
                // "Pagina" and "di" are separate keys rather than one pattern with placeholders;
                // set around two page numbers they read "Pagina 3 di 12".
                case "PagingPanelPagesLabel": return "Pagina";
                case "PagingPanelOfPagesLabel": return "di";
                #endregion

                // NoDataText and the two composite filter error keys after it sit outside any
                // region but are matched like every other case.
                case "NoDataText": return "Nessun dato da visualizzare";

                // Caption and message of the invalid composite filter error are separate keys, so
                // "Errore filtro" and the longer message can be changed independently.
                case "CompositeFilterFormErrorCaption": return "Errore filtro";
                case "CompositeFilterFormInvalidFilter": return "Il descrittore del filtro composito non è valido.";

                #region ExpressionForm
                case "ExpressionMenuItem": return "Espressione";
                case "ExpressionFormTitle": return "Generatore di espressioni";
                case "ExpressionFormFunctions": return "Funzioni";
                case "ExpressionFormFunctionsText": return "Testo";
                case "ExpressionFormFunctionsAggregate": return "Aggregato";
                case "ExpressionFormFunctionsDateTime": return "Data e ora";
                case "ExpressionFormFunctionsLogical": return "Logico";
                case "ExpressionFormFunctionsMath": return "Matematica";
                case "ExpressionFormFunctionsOther": return "Altro";
                case "ExpressionFormOperators": return "Operatori";
                case "ExpressionFormConstants": return "Costanti";
                case "ExpressionFormFields": return "Campi";
                case "ExpressionFormDescription": return "Descrizione";
                case "ExpressionFormResultPreview": return "Anteprima risultato";
                case "ExpressionFormTooltipPlus": return "Più";
                case "ExpressionFormTooltipMinus": return "Meno";
                case "ExpressionFormTooltipMultiply": return "Moltiplica";
                case "ExpressionFormTooltipDivide": return "Dividi";
                case "ExpressionFormTooltipModulo": return "Modulo";
                case "ExpressionFormTooltipEqual": return "Uguale";
                case "ExpressionFormTooltipNotEqual": return "Non uguale";
                case "ExpressionFormTooltipLess": return "Meno";
                case "ExpressionFormTooltipLessOrEqual": return "Meno o uguale";
                case "ExpressionFormTooltipGreaterOrEqual": return "Maggiore o uguale";
                case "ExpressionFormTooltipGreater": return "Maggiore";
                // The \" escapes put literal double quotes into the text, so the tooltip reads
                // Logico "E" with the E in quotes.
                case "ExpressionFormTooltipAnd": return "Logico \"E\"";
                case "ExpressionFormTooltipOr": return "Logico \"O\"";
                case "ExpressionFormTooltipNot": return "Logico \"NON\"";
                case "ExpressionFormAndButton": return "";
                case "ExpressionFormOrButton": return "";
                case "ExpressionFormNotButton": return "";
                case "ExpressionFormOKButton": return "OK";
                case "ExpressionFormCancelButton": return "Annulla";
                #endregion

                #region TableSearchRow
                // Texts of the grid's search row; the menu items for the master template, child
                // templates and all columns each have their own key.
                case "SearchRowChooseColumns": return "Scegli colonne";
                case "SearchRowSearchFromCurrentPosition": return "Ricerca dalla posizione attuale";
                case "SearchRowMenuItemMasterTemplate": return "Modello principale";
                case "SearchRowMenuItemChildTemplates": return "Modello figlio";
                case "SearchRowMenuItemAllColumns": return "Tutte le colonne";
                case "SearchRowTextBoxNullText": return "Testo nullo della casella di ricerca";
                case "SearchRowResultsOfLabel": return "Risultati di";
                case "SearchRowMatchCase": return "Maiuscole e minuscole";
                #endregion
            }
            // Reached only when no case matched, including when id is null, since a switch on a
            // null string matches no label and does not throw; the base provider's English text is
            // not consulted, so an unlisted key such as "AnyUnknownKey" produces an empty string.
            return string.Empty;
        }
    }
}
