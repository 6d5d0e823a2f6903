<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" indent="no" omit-xml-declaration="yes"/>
  <xsl:template match="/files">
    <table class="downloads">
      <tr><th>File</th><th>Description</th><th>By</th><th>Date</th><th>Downloads</th><th></th></tr>
      <xsl:for-each select="file">
        <tr>
          <td><a href="{link}"><xsl:value-of select="Filename"/></a></td>
          <td><xsl:value-of select="Description"/></td>
          <td><xsl:value-of select="Username"/></td>
          <td><xsl:value-of select="PostedDate"/></td>
          <td><xsl:value-of select="Downloads"/></td>
          <td><xsl:if test="edit_link"><a href="{edit_link}">Edit</a></xsl:if></td>
        </tr>
      </xsl:for-each>
    </table>
  </xsl:template>
</xsl:stylesheet>
