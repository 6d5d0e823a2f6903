<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" indent="no" omit-xml-declaration="yes"/>
  <xsl:template match="/memberlist">
    <table class="members">
      <xsl:for-each select="row[member]">
        <tr><xsl:for-each select="member">
          <td><img src="{ImageUrl}" alt=""/></td>
          <td><a href="{link}"><xsl:value-of select="UserName"/></a> (<xsl:value-of select="FullName"/>)<br/>Posts: <xsl:value-of select="Posts"/><br/><xsl:value-of select="Slogan"/><xsl:if test="link_edit"><br/><a href="{link_edit}">Edit</a></xsl:if></td>
        </xsl:for-each></tr>
      </xsl:for-each>
    </table>
  </xsl:template>
</xsl:stylesheet>
