<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" indent="no" omit-xml-declaration="yes"/>
  <xsl:template match="/forum_admin">
    <table class="forum_admin">
      <xsl:for-each select="Category">
        <tr class="category"><td colspan="2"><xsl:value-of select="CatName"/></td>
          <td><a href="{edit_link}">Edit category</a> | <a href="{new_link}">New board</a></td></tr>
        <xsl:for-each select="Forum">
          <tr><td><xsl:value-of select="OrderIndex"/></td><td><a href="{link}"><xsl:value-of select="Name"/></a></td><td><a href="{edit_link}">Edit board</a></td></tr>
        </xsl:for-each>
      </xsl:for-each>
    </table>
  </xsl:template>
</xsl:stylesheet>
