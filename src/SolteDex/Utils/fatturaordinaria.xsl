<?xml version="1.0" encoding="UTF-8"?>
<!-- Foglio di stile della fattura elettronica ordinaria (FatturaPA 1.x): la rende come pagina HTML con i soggetti, le righe e i totali.
     Usato da CConvertitoreFileFattura (Utils/fatturaordinaria.xsl accanto al programma) prima della conversione in PDF. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="UTF-8" indent="yes"/>

  <xsl:template match="/">
    <html>
      <head>
        <meta charset="UTF-8"/>
        <title>Fattura elettronica</title>
        <style>
          body { font-family: Arial, sans-serif; font-size: 11pt; }
          table { border-collapse: collapse; width: 100%; margin-bottom: 12px; }
          th, td { border: 1px solid #888; padding: 4px; text-align: left; vertical-align: top; }
          th { background: #e8e8e8; }
          td.importo { text-align: right; }
        </style>
      </head>
      <body>
        <xsl:apply-templates select="/*[local-name()='FatturaElettronica']"/>
      </body>
    </html>
  </xsl:template>

  <xsl:template match="*[local-name()='FatturaElettronica']">
    <xsl:variable name="testata" select="FatturaElettronicaHeader"/>
    <table>
      <tr><th>Cedente / prestatore</th><th>Cessionario / committente</th></tr>
      <tr>
        <td><xsl:apply-templates select="$testata/CedentePrestatore"/></td>
        <td><xsl:apply-templates select="$testata/CessionarioCommittente"/></td>
      </tr>
    </table>
    <p>Trasmissione: <xsl:value-of select="$testata/DatiTrasmissione/ProgressivoInvio"/>
      - codice destinatario <xsl:value-of select="$testata/DatiTrasmissione/CodiceDestinatario"/>
      <xsl:value-of select="$testata/DatiTrasmissione/PECDestinatario"/></p>
    <xsl:apply-templates select="FatturaElettronicaBody"/>
  </xsl:template>

  <xsl:template match="CedentePrestatore | CessionarioCommittente">
    <xsl:variable name="anagrafica" select="DatiAnagrafici/Anagrafica"/>
    <b><xsl:value-of select="$anagrafica/Denominazione"/>
      <xsl:value-of select="concat($anagrafica/Nome, ' ', $anagrafica/Cognome)"/></b><br/>
    <xsl:if test="DatiAnagrafici/IdFiscaleIVA">
      Partita IVA: <xsl:value-of select="concat(DatiAnagrafici/IdFiscaleIVA/IdPaese, DatiAnagrafici/IdFiscaleIVA/IdCodice)"/><br/>
    </xsl:if>
    <xsl:if test="DatiAnagrafici/CodiceFiscale">
      Codice fiscale: <xsl:value-of select="DatiAnagrafici/CodiceFiscale"/><br/>
    </xsl:if>
    <xsl:value-of select="concat(Sede/Indirizzo, ' ', Sede/NumeroCivico)"/><br/>
    <xsl:value-of select="concat(Sede/CAP, ' ', Sede/Comune, ' ', Sede/Provincia, ' ', Sede/Nazione)"/>
  </xsl:template>

  <xsl:template match="FatturaElettronicaBody">
    <xsl:variable name="documento" select="DatiGenerali/DatiGeneraliDocumento"/>
    <h2>Documento <xsl:value-of select="$documento/TipoDocumento"/> numero <xsl:value-of select="$documento/Numero"/>
      del <xsl:value-of select="$documento/Data"/></h2>
    <xsl:for-each select="$documento/Causale">
      <p><xsl:value-of select="."/></p>
    </xsl:for-each>
    <table>
      <tr><th>Descrizione</th><th>Quantità</th><th>Prezzo unitario</th><th>Aliquota IVA</th><th>Prezzo totale</th></tr>
      <xsl:for-each select="DatiBeniServizi/DettaglioLinee">
        <tr>
          <td><xsl:value-of select="Descrizione"/></td>
          <td class="importo"><xsl:value-of select="Quantita"/></td>
          <td class="importo"><xsl:value-of select="PrezzoUnitario"/></td>
          <td class="importo"><xsl:value-of select="AliquotaIVA"/><xsl:value-of select="Natura"/></td>
          <td class="importo"><xsl:value-of select="PrezzoTotale"/></td>
        </tr>
      </xsl:for-each>
    </table>
    <table>
      <tr><th>Aliquota IVA</th><th>Imponibile</th><th>Imposta</th></tr>
      <xsl:for-each select="DatiBeniServizi/DatiRiepilogo">
        <tr>
          <td class="importo"><xsl:value-of select="AliquotaIVA"/><xsl:value-of select="Natura"/></td>
          <td class="importo"><xsl:value-of select="ImponibileImporto"/></td>
          <td class="importo"><xsl:value-of select="Imposta"/></td>
        </tr>
      </xsl:for-each>
    </table>
    <p><b>Totale documento: <xsl:value-of select="$documento/Divisa"/>&#160;<xsl:value-of select="$documento/ImportoTotaleDocumento"/></b></p>
    <xsl:for-each select="DatiPagamento/DettaglioPagamento">
      <p>Pagamento <xsl:value-of select="ModalitaPagamento"/>: <xsl:value-of select="ImportoPagamento"/>
        scadenza <xsl:value-of select="DataScadenzaPagamento"/>
        <xsl:if test="IBAN"> IBAN <xsl:value-of select="IBAN"/></xsl:if></p>
    </xsl:for-each>
    <xsl:for-each select="Allegati">
      <p>Allegato: <xsl:value-of select="NomeAttachment"/></p>
    </xsl:for-each>
  </xsl:template>
</xsl:stylesheet>
